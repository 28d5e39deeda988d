// Stand-in for Prism 8 (not served): dialog parameters, a key/value list read back by type.
using System;
using System.Collections.Generic;

namespace Prism.Services.Dialogs
{
  public interface IDialogParameters
  {
    void Add(string key, object value);

    /// <summary>False when the key is missing or its value cannot be given as a T.</summary>
    bool TryGetValue<T>(string key, out T value);

    /// <summary>default(T) when the key is missing; InvalidCastException when its value cannot be given as a T.</summary>
    T GetValue<T>(string key);
  }

  public class DialogParameters : IDialogParameters
  {
    private readonly List<KeyValuePair<string, object>> _Entries = new List<KeyValuePair<string, object>>();

    public void Add(string key, object value) => _Entries.Add(new KeyValuePair<string, object>(key, value));

    public bool TryGetValue<T>(string key, out T value)
    {
      value = default;
      return Find(key, out object raw) && TryConvert(raw, out value);
    }

    public T GetValue<T>(string key)
    {
      if (!Find(key, out object raw))
        return default;
      if (!TryConvert(raw, out T value))
        throw new InvalidCastException($"The dialog parameter '{key}' ({raw.GetType()}) cannot be read as {typeof(T)}.");
      return value;
    }

    // The first entry with the key (ordinal) decides.
    private bool Find(string key, out object raw)
    {
      foreach (KeyValuePair<string, object> entry in _Entries)
      {
        if (string.Equals(entry.Key, key, StringComparison.Ordinal))
        {
          raw = entry.Value;
          return true;
        }
      }
      raw = null;
      return false;
    }

    // Null gives default(T); an assignable value is taken as is.
    private static bool TryConvert<T>(object raw, out T value)
    {
      value = default;
      if (raw == null)
        return true;
      if (raw is T same)
      {
        value = same;
        return true;
      }
      return false;
    }
  }
}

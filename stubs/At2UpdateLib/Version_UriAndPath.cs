// Stand-in for At2UpdateLib (the maker's update library, not served): a version, where it is offered and where it goes.
using System;

namespace At2UpdateLib.Implementations
{
  public class Version_UriAndPath
  {
    public Version_UriAndPath(Version version, Uri uri, string path)
    {
      Version = version;
      Uri = uri;
      Path = path;
    }

    public Version Version { get; }

    /// <summary>Where the version's files are offered.</summary>
    public Uri Uri { get; }

    /// <summary>The local folder the version is installed into.</summary>
    public string Path { get; }

    public override string ToString() => Version.ToString();
  }
}

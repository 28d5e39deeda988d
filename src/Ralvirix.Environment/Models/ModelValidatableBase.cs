/*
 * Implements IDataErrorInfo through per-property validation delegates keyed by property name. A
 * nested validatable model registers as a property whose check passes when the child's Error is
 * empty, and each public operation recurses into the children first. Results go into a
 * per-property error map. Each change to that map recomputes the summary Error and raises a
 * notification for the property, so bindings query the indexer again. StartValidation turns on
 * continuous mode, where each indexer read re-runs that property's delegate.
 */
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ralvirix.Environment.Models
{
  public abstract class ModelValidatableBase : ModelBase, IDataErrorInfo
  {
    public delegate bool ValidationDlgt();


    public void StartValidation()
    {
      foreach (var tKey_ValidatableChild in _PropertyValidatableChildrenDict)
        tKey_ValidatableChild.Value.StartValidation();
      // One full pass fills in the results, and the flag is set only afterwards, so indexer reads
      // caused by its notifications return the stored results instead of re-running delegates.
      ValidateOnce();

      OnStartValidation();
      _ValidatesContinuously = true;
    }


    public void StopValidation()
    {
      foreach (var tKey_ValidatableChild in _PropertyValidatableChildrenDict)
        tKey_ValidatableChild.Value.StopValidation();

      OnStopValidation();
      _ValidatesContinuously = false;
    }


    public void ValidateOnce()
    {
      foreach (var tKey_ValidatableChild in _PropertyValidatableChildrenDict)
        tKey_ValidatableChild.Value.ValidateOnce();

      // The children are validated first, so delegates registered for children read fresh Error
      // values.
      foreach (var tKey_Validation in _PropertyValidationDlgts)
        SetPropertyValid(tKey_Validation.Key, tKey_Validation.Value());
      OnValidateOnce();
    }


    public void ClearValidationResults()
    {
      foreach (var tKey_ValidatableChild in _PropertyValidatableChildrenDict)
        tKey_ValidatableChild.Value.ClearValidationResults();

      // Clearing raises no per-property notifications; only the summary Error is recomputed.
      _PropertyErrors.Clear();
      OnClearValidationResults();
      UpdateGlobalError();
    }


    protected void RegisterValidatableChild(string pPropertyName, ModelValidatableBase p)
    {
      _PropertyValidatableChildrenDict[pPropertyName] = p;
      // A later registration under the same name replaces both the child entry and its check.
      RegisterValidatableProperty(pPropertyName, () => string.IsNullOrEmpty(p.Error));
    }


    protected void RegisterValidatableProperty(string pPropertyName, ValidationDlgt pValidation)
    {
      _PropertyValidationDlgts[pPropertyName] = pValidation;
    }


    protected virtual void OnValidateOnce() { }

    protected virtual void OnStartValidation() { }

    protected virtual void OnStopValidation() { }

    protected virtual void OnClearValidationResults() { }
    

    IDictionary<string, string> _PropertyErrors = new Dictionary<string, string>();

    IDictionary<string, ValidationDlgt>    _PropertyValidationDlgts           = new Dictionary<string, ValidationDlgt>();
    IDictionary<string, ModelValidatableBase> _PropertyValidatableChildrenDict = new Dictionary<string, ModelValidatableBase>();


    public ModelValidatableBase()
    {
    }


    protected void SetPropertyValid(string pPropertyName, bool pIsValid)
    {
      // A valid property is stored with a null error rather than removed.
      string tNewError = pIsValid ? null : "Has cheked content.";

      string tOldError;
      // An unchanged result returns early, so evaluating again with the same outcome raises
      // nothing.
      if (_PropertyErrors.TryGetValue(pPropertyName, out tOldError) && tOldError == tNewError)
        return;

      _PropertyErrors[pPropertyName] = tNewError;
      UpdateGlobalError();

      RaisePropertyChanged(pPropertyName);
    }


    private string GetErrorOfProperty(string pPropertyName)
    {
      // Outside continuous mode the stored error is returned. A property that has never been set
      // returns null.
      if (_ValidatesContinuously && _PropertyValidationDlgts.ContainsKey(pPropertyName))
        SetPropertyValid(pPropertyName, _PropertyValidationDlgts[pPropertyName]());

      string tError;
      if (!_PropertyErrors.TryGetValue(pPropertyName, out tError))
        return null;

      return tError;
    }


    public string this[string pPropertyName] { get => GetErrorOfProperty(pPropertyName); }


    public string Error
    {
      get => _Error;

      protected set
      {
        SetProperty(ref _Error, value);
      }
    }


    private void UpdateGlobalError()
    {
      bool tHasErrors = false;
      foreach (var tKey_Error in _PropertyErrors)
      {
        // Any non-empty entry sets the summary error; null entries from valid properties are
        // ignored.
        tHasErrors |= !string.IsNullOrEmpty(tKey_Error.Value);
      }

      if (tHasErrors)
        Error = "Has errors.";
      else
        Error = null;
    }
    

    bool   _ValidatesContinuously;
    string _Error;
  }
}

/*
 * Model with a change-notifying Name, serialized as the data member "name", which ToString
 * returns.
 */
using Ralvirix.Environment.Mvvm;
using System;
using System.Runtime.Serialization;

namespace Ralvirix.Environment.Models
{
  [DataContractAttribute]
  public class NamedBase : ModelBase, INamed
  {
    [DataMember(Name = "name")]
    public string Name
    {
      get { return _Name; }
      set { SetProperty(ref _Name, value); }
    }


    public override string ToString()
    {
      return Name;
    }

    private string _Name = "";
  }
}

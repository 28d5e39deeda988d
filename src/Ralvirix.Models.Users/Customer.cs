/*
 * Data contract model that adds a serialized number, stored untrimmed, to the named base type,
 * assigned through the inherited SetProperty.
 */
using System.Runtime.Serialization;
using Prism.Mvvm;
using Ralvirix.Environment.Models;

namespace Ralvirix.Models.Users
{
    [DataContract]
    public class Customer : NamedBase
    {
        public Customer()
        {
        }

        [DataMember(Name = "number")]
        public string Number
        {
            get => _Number;
            set => SetProperty(ref _Number, value);
        }
        private string _Number = "";
    }
}

using System.Runtime.Serialization;

namespace Ralvirix.Models.Orders
{
    /// <summary>
    /// A person the order is made for: surname and forename are kept and required apart.
    /// </summary>
    [DataContract]
    public class Patient : Person
    {
        [DataMember(Name = "patient-number")]
        public string PatientNumber
        {
            get => _PatientNumber;
            set => SetProperty(ref _PatientNumber, value);
        }
        private string _PatientNumber = "";

        public Patient()
            : base(eValidationMode.INDIVIDUAL_NAMES)
        {
        }
    }
}

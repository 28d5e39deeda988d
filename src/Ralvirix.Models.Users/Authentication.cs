/*
 * Holds a sign-in flag plus customer and invoice numbers, trimmed on assignment. It serializes by
 * data contract, with only the two numbers as members. It reports per-property validity through
 * the base class's validation hook.
 */
using System.Runtime.Serialization;
using Prism.Mvvm;
using Ralvirix.Environment.Models;

namespace Ralvirix.Models.Users
{
    [DataContract]
    public class Authentication : ModelValidatableBase
    {
        public Authentication()
        {
        }

        public bool IsAuthenticated
        {
            get => _IsAuthenticated;
            set => SetProperty(ref _IsAuthenticated, value);
        }
        private bool _IsAuthenticated;

        [DataMember(Name = "customer-number")]
        public string CustomerNumber
        {
            get => _CustomerNumber;
            set => SetProperty(ref _CustomerNumber, value.Trim());
        }

        [DataMember(Name = "invoice-number")]
        public string InvoiceNumber
        {
            get => _InvoiceNumber;
            set => SetProperty(ref _InvoiceNumber, value.Trim());
        }

        /// <summary>
        /// Data contract deserialization skips constructors and field initializers, so absent
        /// members would leave these fields null; this restores the empty-string defaults.
        /// </summary>
        [OnDeserialized]
        protected void Authentication_OnDeserialized(StreamingContext p)
        {
            if(_CustomerNumber == null)
                _CustomerNumber = "";
            if(_InvoiceNumber == null)
                _InvoiceNumber = "";
        }

        protected override void OnValidateOnce()
        {
            // When authenticated, an empty customer number is invalid. When not authenticated,
            // both properties are invalid whatever they contain.
            SetPropertyValid(nameof(CustomerNumber), IsAuthenticated && !string.IsNullOrEmpty(CustomerNumber));
            SetPropertyValid(nameof(InvoiceNumber), IsAuthenticated);
        }

        private string _CustomerNumber = "";
        private string _InvoiceNumber = "";
    }
}

/*
 * Holds a person's name for order data, serialized by DataContract as surname and forename
 * members, and checked according to a validation mode fixed at construction. FullName is computed
 * from the two name parts. Each part's setter raises a change notification for FullName, so
 * anything bound to the combined name refreshes. Forename input has its digits removed before it
 * is stored.
 */
using System;

using System.Runtime.Serialization;

using Ralvirix.Environment.Models;

namespace Ralvirix.Models.Orders
{
    [DataContract]
    public class Person : ModelValidatableBase
    {
#region Construction
        /// <summary>
        /// FULL_NAME registers one rule on FullName, INDIVIDUAL_NAMES registers separate rules on
        /// Forename and Surname, and NONE registers nothing, so an object built with NONE has no
        /// name checks.
        /// </summary>
        public Person(eValidationMode pValidationMode = eValidationMode.FULL_NAME)
        {
            _ValidationMode = pValidationMode;
            if (pValidationMode == eValidationMode.FULL_NAME)
                RegisterValidatableProperty("FullName", () => !String.IsNullOrWhiteSpace(FullName));
            if (pValidationMode == eValidationMode.INDIVIDUAL_NAMES)
            {
                RegisterValidatableProperty("Forename", () => !String.IsNullOrWhiteSpace(Forename));
                RegisterValidatableProperty("Surname", () => !String.IsNullOrWhiteSpace(Surname));
            }
        }

        public enum eValidationMode
        {
            NONE,
            FULL_NAME,
            INDIVIDUAL_NAMES
        }

        protected eValidationMode _ValidationMode;
#endregion Construction

#region Properties
        [DataMember(Name = "surname")]
        public string Surname
        {
            get
            {
                return _Surname;
            }
            set
            {
                // FullName notification is raised only when SetProperty reports a change; unlike
                // Forename, surname input is stored without digit filtering.
                if (SetProperty(ref _Surname, value))
                    RaisePropertyChanged("FullName");
            }
        }
        private string _Surname = "";

        [DataMember(Name = "forename")]
        public string Forename
        {
            get 
            { 
                return _Forename; 
            }
            set 
            {
                if (SetProperty(ref _Forename, RemoveUnwantedCharacters(value)))
                    RaisePropertyChanged("FullName");
            }
        }
        private string _Forename = "";

#pragma warning disable SA1300 // Element should begin with upper-case letter
        public string FullName
#pragma warning restore SA1300 // Element should begin with upper-case letter
        {
            get
            {
                if (String.IsNullOrEmpty(Forename))
                    return Surname;
                // Example: Surname "Smith" and Forename "Ann" give "Smith, Ann"; an empty Forename
                // gives just "Smith".
                return Surname + ", " + Forename;
            }
            set 
            {
                // Clearing Forename first makes the getter return the assigned value unchanged,
                // since the whole string lands in Surname.
                Forename = "";
                Surname = value;
            }
        }

        /// <summary>
        /// Null becomes empty; digits are dropped, then leading whitespace is trimmed: "  4Ann2"
        /// becomes "  Ann" and then "Ann".
        /// </summary>
        protected string RemoveUnwantedCharacters(string p)
        {
            string result = "";
#pragma warning disable S2589 // Boolean expressions should not be gratuitous
            foreach (char c in p ?? "")
                if (!Char.IsDigit(c))
                    result += c.ToString();
#pragma warning restore S2589 // Boolean expressions should not be gratuitous
            return (result.TrimStart());
        }
#endregion Properties
    }
}

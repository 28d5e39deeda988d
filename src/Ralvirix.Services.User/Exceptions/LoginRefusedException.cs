using System;

namespace Ralvirix.Services.User.Exceptions
{
    /// <summary>
    /// Raised inside LoginAsync when the customer check does not confirm the customer/invoice pair.
    /// </summary>
    public class LoginRefusedException : Exception
    {
        public LoginRefusedException(string pCustomerNumber)
            : base($"The customer check did not confirm customer '{pCustomerNumber}' with that invoice number.")
        {
        }
    }
}

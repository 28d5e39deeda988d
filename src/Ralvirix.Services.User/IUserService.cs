using System.Threading.Tasks;

using Ralvirix.Models.Users;

namespace Ralvirix.Services.User
{
    /// <summary>
    /// The signed-in customer: credentials, customer data and the customer's working folder.
    /// </summary>
    public interface IUserService
    {
        /// <summary>
        /// One instance for the service's life; the login dialog edits it, IsAuthenticated tells the result.
        /// </summary>
        Authentication AuthenticationInfo { get; }

        /// <summary>
        /// The customer of the last successful login.
        /// </summary>
        Customer CustomerInfo { get; }

        /// <summary>
        /// The customer's folder, holding one folder per order and the session snapshot.
        /// </summary>
        string WorkingPath { get; }

        /// <summary>
        /// Checks CustomerNumber and InvoiceNumber of AuthenticationInfo; never throws.
        /// </summary>
        Task LoginAsync();

        /// <summary>
        /// Saves the session snapshot, drops confidential data and ends with IsAuthenticated = false.
        /// </summary>
        void Logout();
    }
}

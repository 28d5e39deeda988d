/*
 * Contract for starting the interactive user login from client code.
 */
namespace Ralvirix.Clients.UserUi.Services
{
    public interface IUserUiService
    {
        void StartLogin();
    }
}

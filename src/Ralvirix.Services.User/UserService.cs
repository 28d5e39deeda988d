using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;

using Prism.Events;

using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Environment.Events;
using Ralvirix.Models.IO;
using Ralvirix.Models.IO.Events;
using Ralvirix.Models.Users;
using Ralvirix.Services.Persistence;
using Ralvirix.Services.User.Exceptions;
using Ralvirix.Services.User.Properties;

namespace Ralvirix.Services.User
{
    /// <summary>
    /// Signs the customer in through the ERP's SOAP customer check. Each customer works in
    /// LocalApplicationData/Ralvirix/&lt;customer number&gt; (on Linux under XDG_DATA_HOME), where
    /// logout, or leaving the program signed in, saves the session snapshot that the next login
    /// restores.
    /// </summary>
    public class UserService : IUserService
    {
        private const string SNAPSHOT_FILE = "snapshot.json";
        private static readonly XNamespace RESPONSE_NAMESPACE = "http://tempuri.org/InboundCheckCustDDLIISWebService/";

        public Authentication AuthenticationInfo { get; } = new Authentication();

        public Customer CustomerInfo { get; protected set; }

        public string WorkingPath { get; protected set; }

        protected IEventAggregator _EventAggregator;
        protected ISerializationService _SerializationService;
        protected HttpClient _HttpClient = new HttpClient();

        public UserService(IEventAggregator eventAggregator, ISerializationService serializationService)
        {
            _EventAggregator = eventAggregator;
            _SerializationService = serializationService;
            eventAggregator.GetEvent<Shutdown>().Subscribe(() => { if (AuthenticationInfo.IsAuthenticated) SaveSession(); });
        }

        public async Task LoginAsync()
        {
            try
            {
                string tCustomerNumber = AuthenticationInfo.CustomerNumber;
                string tRequest = Settings.Default.RalvirixCustomerRequest
                    .Replace("{CustomerNumber}", SecurityElement.Escape(tCustomerNumber))
                    .Replace("{InvoiceNumber}", SecurityElement.Escape(AuthenticationInfo.InvoiceNumber));
                using StringContent tContent = new StringContent(tRequest, Encoding.UTF8, "application/soap+xml");
                using HttpResponseMessage tResponse = await _HttpClient.PostAsync(Settings.Default.RalvirixCustomerServiceUrl, tContent);
                tResponse.EnsureSuccessStatusCode();

                XElement tResult = XDocument.Parse(await tResponse.Content.ReadAsStringAsync())
                    .Descendants(RESPONSE_NAMESPACE + "CheckCustomerResult").FirstOrDefault();
                if (tResult == null || !XmlConvert.ToBoolean(tResult.Value.Trim()))
                    throw new LoginRefusedException(tCustomerNumber);

                // The folder exists before IsAuthenticated lets the order folders be created in it.
                CustomerInfo = new Customer() { Number = tCustomerNumber };
                WorkingPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "Ralvirix", tCustomerNumber);
                Directory.CreateDirectory(WorkingPath);
                AuthenticationInfo.IsAuthenticated = true;

                // Restore runs authenticated, so restored orders are followed like new ones.
                if (Settings.Default.LoadSnapshot && System.IO.File.Exists(Path.Combine(WorkingPath, SNAPSHOT_FILE)))
                    _EventAggregator.GetEvent<RestoreFromSnapshotEvent>().Publish(_SerializationService.FileToObject<SnapshotBundle>(WorkingPath, SNAPSHOT_FILE));
            }
            catch (Exception e)
            {
                e.DealMessageError();
            }
        }

        public void Logout()
        {
            SaveSession();

            // Confidential data goes even when the snapshot could not be saved.
            _EventAggregator.GetEvent<ObliterateConfidentialData>().Publish();

            // Last: the change reopens the login dialog modally before this call returns.
            AuthenticationInfo.IsAuthenticated = false;
        }

        protected void SaveSession()
        {
            try
            {
                SnapshotBundle tBundle = new SnapshotBundle();
                _EventAggregator.GetEvent<CreateSnapshotEvent>().Publish(tBundle);
                _SerializationService.ObjectToFile(tBundle, WorkingPath, SNAPSHOT_FILE);
            }
            catch (Exception e)
            {
                e.DealMessageError();
            }
        }
    }
}

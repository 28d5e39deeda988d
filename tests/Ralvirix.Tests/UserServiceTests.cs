/*
 * These tests sign UserService in and out against the customer check service running locally,
 * which lists one customer and invoice pair. Each test uses its own temporary XDG_DATA_HOME, which
 * Dispose restores and deletes. Login writes both numbers into AuthenticationInfo, and LoginAsync
 * then reads them from there. One test records the order of the logout events and checks that the
 * snapshot bundle filled at logout is handed back at the next login. The theory checks that an
 * unlisted pair or an unreachable URL leaves the service signed out, with no customer or working
 * path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

using Prism.Events;

using Ralvirix.Environment.Events;
using Ralvirix.Models.IO;
using Ralvirix.Models.IO.Events;
using Ralvirix.Services.Persistence;
using Ralvirix.Services.User;
using Ralvirix.Services.User.Properties;

using Xunit;

namespace Ralvirix.Tests
{
    /// <summary>
    /// Log-in against the CustomerCheck stand-in, which test.sh starts listing the one pair
    /// 4711;R-2024-0815. The working folders go to a temporary XDG_DATA_HOME.
    /// </summary>
    public class UserServiceTests : IDisposable
    {
        private const string CUSTOMER = "4711";
        private const string INVOICE = "R-2024-0815";

        private readonly string _DataHome = Directory.CreateTempSubdirectory("ralvirix-user-").FullName;
        private readonly string _OldDataHome = System.Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        private readonly EventAggregator _Events = new EventAggregator();
        private readonly UserService _Service;

        public UserServiceTests()
        {
            System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", _DataHome);
            _Service = new UserService(_Events, new SerializationService());
        }

        public void Dispose()
        {
            System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", _OldDataHome);
            Directory.Delete(_DataHome, true);
        }

        private Task Login(string pCustomer, string pInvoice)
        {
            _Service.AuthenticationInfo.CustomerNumber = pCustomer;
            _Service.AuthenticationInfo.InvoiceNumber = pInvoice;
            return _Service.LoginAsync();
        }

        [Fact]
        public async Task ListedPairSignsInAndTheNextLoginRestoresTheLogoutSnapshot()
        {
            List<SnapshotBundle> tRestored = new List<SnapshotBundle>();
            // The subscription is made before the first login so that any restore it raised would
            // be caught. The list stays empty because no snapshot exists yet.
            _Events.GetEvent<RestoreFromSnapshotEvent>().Subscribe(tRestored.Add);

            await Login(CUSTOMER, INVOICE);

            Assert.True(_Service.AuthenticationInfo.IsAuthenticated);
            Assert.Equal(CUSTOMER, _Service.CustomerInfo.Number);
            Assert.Equal(Path.Combine(_DataHome, "Ralvirix", CUSTOMER), _Service.WorkingPath);
            Assert.True(Directory.Exists(_Service.WorkingPath));
            Assert.Empty(tRestored);    // no snapshot saved yet

            // Logout: snapshot (still signed in), saved before the obliteration, signed out last.
            List<string> tSteps = new List<string>();
            _Events.GetEvent<CreateSnapshotEvent>().Subscribe(b =>
            {
                tSteps.Add($"snapshot {_Service.AuthenticationInfo.IsAuthenticated}");
                // The handler adds an entry to the bundle, and that entry must come back through
                // RestoreFromSnapshotEvent at the next login.
                b.Add("test", "kept");
            });
            _Events.GetEvent<ObliterateConfidentialData>().Subscribe(() =>
                tSteps.Add($"obliterate {_Service.AuthenticationInfo.IsAuthenticated} files {Directory.GetFiles(_Service.WorkingPath).Length}"));
            _Service.AuthenticationInfo.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "IsAuthenticated")
                    tSteps.Add($"IsAuthenticated {_Service.AuthenticationInfo.IsAuthenticated}");
            };
            _Service.Logout();

            Assert.Equal(new[] { "snapshot True", "obliterate True files 1", "IsAuthenticated False" }, tSteps);

            await Login(CUSTOMER, INVOICE);

            Assert.True(_Service.AuthenticationInfo.IsAuthenticated);
            // Assert.Single also checks that only one restore happened across both logins.
            Assert.Equal("kept", Assert.Single(tRestored).Get<string>("test"));
        }

        [Theory]
        [InlineData(CUSTOMER, "R-2024-0816", null)]                               // not listed
        [InlineData(CUSTOMER, INVOICE, "http://127.0.0.1:9/CheckCustomer")]       // nothing listens
        public async Task UnlistedPairOrUnreachableServiceDoesNotSignIn(string pCustomer, string pInvoice, string? pUrl)
        {
            // The setting is remembered so the finally block can put it back for later tests. A
            // null pUrl keeps the current URL.
            string tUrl = Settings.Default.RalvirixCustomerServiceUrl;
            Settings.Default["RalvirixCustomerServiceUrl"] = pUrl ?? tUrl;
            try
            {
                await Login(pCustomer, pInvoice);
            }
            finally
            {
                Settings.Default["RalvirixCustomerServiceUrl"] = tUrl;
            }

            // A failed login throws nothing here; it only leaves the state unset.
            Assert.False(_Service.AuthenticationInfo.IsAuthenticated);
            Assert.Null(_Service.CustomerInfo);
            Assert.Null(_Service.WorkingPath);
        }
    }
}

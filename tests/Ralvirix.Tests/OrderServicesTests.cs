/*
 * Tests the order services wired together: each test logs in, then drives OrderService,
 * UserFocusService and OrderPersistentSynchronizer through their events and checks serial numbers,
 * order folders and files on disk. The events used are snapshot restore and create, logout and
 * shutdown. Start can be called again inside a test to act as a program restart: it rebuilds every
 * service and resets the static PersistentPageTable, so anything resolved through the table must
 * come after a Start. Dispose puts back the previous data home and deletes the temporary one with
 * everything the orders wrote there.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using HelixToolkit.SharpDX.Core;
using Prism.Events;
using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Environment.Events;
using Ralvirix.Models.IO;
using Ralvirix.Models.IO.Events;
using Ralvirix.Models.Orders;
using Ralvirix.Models.PrintCreation;
using Ralvirix.Services.Editing;
using Ralvirix.Services.Orders;
using Ralvirix.Services.Persistence;
using Ralvirix.Services.Synchronization;
using Ralvirix.Services.User;
using SharpDX;
using Xunit;
using IOFile = System.IO.File;

namespace Ralvirix.Tests
{
    /// <summary>
    /// The order services joined as the program joins them, signed in as 4711 through the
    /// CustomerCheck stand-in that test.sh starts; the working folders go to a temporary XDG_DATA_HOME.
    /// </summary>
    public class OrderServicesTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each fact, so each test gets its own temporary folder.
        /// </summary>
        private readonly string _DataHome = Directory.CreateTempSubdirectory("ralvirix-orders-").FullName;
        /// <summary>
        /// Captured before the constructor overwrites the variable, so Dispose can put back the
        /// earlier value, which may be null if it was unset.
        /// </summary>
        private readonly string _OldDataHome = System.Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        private EventAggregator _Events;
        private UserService _User;
        private OrderService _Orders;
        private UserFocusService _Focus;
        private OrderPersistentSynchronizer _Synchronizer;
        /// <summary>
        /// Shared across restarts: each new OrderService from Start appends to this same list, so
        /// counts taken before a logout still compare afterwards.
        /// </summary>
        private readonly List<NotifyCollectionChangedEventArgs> _Changes = new List<NotifyCollectionChangedEventArgs>();

        public OrderServicesTests()
        {
            // Set before Start so the services built there already see the temporary data home.
            System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", _DataHome);
            Start();
        }

        public void Dispose()
        {
            // The environment is restored first, and the deletion is recursive because order
            // folders with copied files remain under the data home.
            System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", _OldDataHome);
            Directory.Delete(_DataHome, true);
        }

        /// <summary>
        /// A (re)started program: new table, events and services, in their dependency order.
        /// </summary>
        private void Start()
        {
            // Clearing the static table drops every address registered by an earlier session, so a
            // restart resolves only what the new session establishes or loads.
            PersistentPageTable.Instance = null;
            _Events = new EventAggregator();
            SerializationService tSerializer = new SerializationService();
            // Built in dependency order: OrderService needs the user service, and the synchronizer
            // needs orders, focus, user and both serializers. The user service and the
            // synchronizer share one SerializationService.
            _User = new UserService(_Events, tSerializer);
            _Orders = new OrderService(_Events, _User);
            _Focus = new UserFocusService(_Events);
            _Synchronizer = new OrderPersistentSynchronizer(_Orders, _Focus, _User, tSerializer, _Events, new ScanSerializationService());
            // Method group subscription: each OrdersChanged argument is appended to _Changes.
            _Orders.OrdersChanged += _Changes.Add;
        }

        private async Task Login()
        {
            // The credentials are set on AuthenticationInfo before LoginAsync, and the assertion
            // below requires the login to succeed.
            _User.AuthenticationInfo.CustomerNumber = "4711";
            _User.AuthenticationInfo.InvoiceNumber = "R-2024-0815";
            await _User.LoginAsync();
            Assert.True(_User.AuthenticationInfo.IsAuthenticated);
        }

        /// <summary>
        /// An order's folder is its FixedUniqueId inside the user's working path.
        /// </summary>
        private string Folder(OrderBase p) => Path.Combine(_User.WorkingPath, p.FixedUniqueId);

        /// <summary>
        /// A user's file outside the working folder, holding its folder's name.
        /// </summary>
        private string Source(string pFolder, string pName)
        {
            // CreateDirectory also returns an existing folder, so repeated calls reuse it. The
            // file's content equals the folder name, which lets a test tell which source a copy
            // came from.
            string tPath = Path.Combine(Directory.CreateDirectory(Path.Combine(_DataHome, pFolder)).FullName, pName);
            IOFile.WriteAllText(tPath, pFolder);
            return tPath;
        }

        [Fact]
        public async Task RegisterStampsSerialsWrapAndSurviveTheSnapshotWhileObliterationIsSilent()
        {
            await Login();
            DateTime tBefore = DateTime.Now;
            OrderMinimum tFirst = new OrderMinimum();
            _Orders.RegisterOrder(tFirst);

            Assert.Equal("4711", tFirst.CreatorUniqueId);
            Assert.Same(_User.CustomerInfo, tFirst.Creator);
            // The prefix is 00 here; after the counter is restored to 998 below, the next order's
            // day id starts with 01, so the prefix changes with the restored counter data.
            Assert.Matches(@"^00\d{5}$", tFirst.DayUniqueId);
            Assert.InRange(tFirst.CreationTime.Value, tBefore, DateTime.Now);
            Assert.Equal("000", tFirst.SerialNumber);
            Assert.True(tFirst.IsDirty);
            Assert.Same(tFirst, PersistentPageTable.Instance.ResolveData<OrderBase>("orders." + tFirst.FixedUniqueId));

            SnapshotBundle tBundle = new SnapshotBundle();
            // With the counter restored to 998, the next two serials are 999 and then 000, so the
            // serial wraps instead of growing to 1000.
            tBundle.Add("SerialGenerationData", new OrderService.SerialGenerationData { SerialCounter = 998 });
            _Events.GetEvent<RestoreFromSnapshotEvent>().Publish(tBundle);
            OrderMinimum[] tWrapped = { new OrderMinimum(), new OrderMinimum() };
            foreach (OrderMinimum t in tWrapped)
                _Orders.RegisterOrder(t);
            Assert.Equal(new[] { "999", "000" }, tWrapped.Select(t => t.SerialNumber));
            Assert.StartsWith("01", tWrapped[0].DayUniqueId);

            // Logout: the list is wiped without OrdersChanged, so the folders stay for the next login.
            string tFolder = Folder(tFirst);
            int tChanges = _Changes.Count;
            _User.Logout();
            Assert.Empty(_Orders.Orders);
            Assert.Equal(tChanges, _Changes.Count);
            Assert.True(Directory.Exists(tFolder));
            // Logout also drops the order's table address, so the old reference no longer
            // resolves.
            Assert.Null(PersistentPageTable.Instance.ResolveData<OrderBase>("orders." + tFirst.FixedUniqueId));

            Start();
            await Login();
            // All three folders come back: the first order and the two wrapped ones. The serials
            // are sorted because the load order is not asserted.
            Assert.Equal(new[] { "000", "000", "999" }, _Orders.Orders.Select(t => t.SerialNumber).OrderBy(t => t));
            OrderMinimum tNext = new OrderMinimum();
            _Orders.RegisterOrder(tNext);
            // With 000, 000 and 999 loaded, the next serial is 001. The counter is therefore
            // neither reset to 000 nor derived from the highest serial, which would give 000 after
            // 999.
            Assert.Equal("001", tNext.SerialNumber);
        }

        [Fact]
        public async Task SignedInOrderFolderCollectsAddedFilesDropsRemovedOnesAndGoesWithTheOrder()
        {
            await Login();
            OrderMinimum tOrder = new OrderMinimum();
            _Orders.RegisterOrder(tOrder);
            string tFolder = Folder(tOrder);
            Assert.True(Directory.Exists(tFolder));

            string tOriginal = Source("a", "scan.stl");
            Models.IO.File tScan = new Models.IO.File(tOriginal);
            Models.IO.File tClash = new Models.IO.File(Source("b", "scan.stl"));
            tOrder.Files.Add(tScan);
            tOrder.Files.Add(tClash);
            // Adding a file copies it into the order folder and repoints PathAbsolute at the copy.
            Assert.Equal(Path.Combine(tFolder, "scan.stl"), tScan.PathAbsolute);
            // The second scan.stl clashes with the first, so its copy gets a leading underscore.
            // Reading back b proves the copy holds the second source's content.
            Assert.Equal(Path.Combine(tFolder, "_scan.stl"), tClash.PathAbsolute);
            Assert.Equal("b", IOFile.ReadAllText(tClash.PathAbsolute));

            tOrder.Files.Remove(tScan);
            Assert.False(IOFile.Exists(Path.Combine(tFolder, "scan.stl")));
            // Removal deletes only the copy in the order folder; the user's source file stays.
            Assert.True(IOFile.Exists(tOriginal));

            // Deleted as the order list deletes a selected order; the log-out's snapshot does not write it back.
            _Focus.SelectOrder(tOrder);
            // The order was only selected, not edited, so OrderToProcess may yield null here;
            // FocusTests shows that StopOrderEditProcess ignores null.
            _Focus.StopOrderEditProcess(_Focus.OrderToProcess(tOrder));
            _Orders.RemoveOrder(tOrder);
            Assert.False(Directory.Exists(tFolder));
            _User.Logout();
            Assert.False(Directory.Exists(tFolder));
        }

        [Fact]
        public async Task SnapshotWritesTheActiveAndDirtyOrdersAndRestoreLoadsEveryFolderBack()
        {
            await Login();
            ScanType tMaxilla = new ScanType { Name = "maxilla", IsMaxilla = true };
            // The scan type gets a catalogue address so that serialising the scan can write the
            // reference as that address.
            PersistentPageTable.Instance.Establish("catalogue.default.st.maxilla", tMaxilla);
            OrderConfigurable tActive = new OrderConfigurable();
            OrderMinimum tDirty = new OrderMinimum(), tClean = new OrderMinimum();
            foreach (OrderBase t in new OrderBase[] { tActive, tDirty, tClean })
                _Orders.RegisterOrder(t);
            tActive.Files.Add(new Scan { Path = Source("a", "jaw.stl"), Type = tMaxilla });
            MeshGeometry3D tMesh = new MeshGeometry3D { Positions = new Vector3Collection { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0) }, Indices = new IntCollection { 0, 1, 2 } };
            // Gives the first bone a one-triangle mesh, so the snapshot has processed geometry to
            // export.
            tActive.EditJaw.Bones[0].Physical = new JawObject { Geometry = tMesh };
            _Focus.EditOrder(tActive);
            // Registration left every order dirty; after this, tActive is written only because it
            // is being edited, and tClean is not written at all.
            tActive.IsDirty = tClean.IsDirty = false;

            _Events.GetEvent<CreateSnapshotEvent>().Publish(new SnapshotBundle());

            Assert.True(IOFile.Exists(Path.Combine(Folder(tActive), "exchange.json")));
            // A binary STL file is an 80-byte header plus a 4-byte triangle count, then 50 bytes
            // per triangle: the normal, three vertices and a 2-byte attribute.
            Assert.Equal(84 + 50, new FileInfo(Path.Combine(Folder(tActive), "jaw.processed.stl")).Length);   // one binary STL triangle
            Assert.True(IOFile.Exists(Path.Combine(Folder(tDirty), "exchange.json")));
            // Writing an order clears its dirty flag.
            Assert.False(tDirty.IsDirty);
            Assert.False(IOFile.Exists(Path.Combine(Folder(tClean), "exchange.json")));

            // Edited, then the program is closed while signed in; next session, with one order folder renamed meanwhile.
            tActive.ForPatient.Surname = "Berg";
            string tWorking = _User.WorkingPath;
            // Shutdown is used instead of Logout, so the edit made after the snapshot reaches disk
            // before Start replaces every service.
            _Events.GetEvent<Shutdown>().Publish();
            Start();
            // The folder is renamed while no session runs. After login it is back under its
            // FixedUniqueId, so loading takes the id from the folder's exchange.json and renames
            // the folder to match.
            Directory.Move(Path.Combine(tWorking, tDirty.FixedUniqueId), Path.Combine(tWorking, "renamed"));
            await Login();

            // tClean does not come back because it never got an exchange.json.
            Assert.Equal(new[] { tActive.FixedUniqueId, tDirty.FixedUniqueId }.OrderBy(t => t), _Orders.Orders.Select(t => t.FixedUniqueId).OrderBy(t => t));
            Assert.False(Directory.Exists(Path.Combine(tWorking, "renamed")));
            Assert.True(IOFile.Exists(Path.Combine(Folder(tDirty), "exchange.json")));
            OrderConfigurable tRestored = Assert.IsType<OrderConfigurable>(_Orders.Orders.Single(t => t.FixedUniqueId == tActive.FixedUniqueId));
            // The restored scan's path points into the restored order folder.
            Assert.Equal(Path.Combine(Folder(tRestored), "jaw.stl"), Assert.Single(tRestored.Files).Path);
            Assert.Equal("Berg", tRestored.ForPatient.Surname);
            OrderMinimum tNext = new OrderMinimum();
            _Orders.RegisterOrder(tNext);
            // The earlier session registered three orders as 000, 001 and 002, so the next serial
            // is 003.
            Assert.Equal("003", tNext.SerialNumber);
            // Adding a file to a loaded order still copies it into the folder, just as for an
            // order registered in this session.
            tRestored.Files.Add(new Models.IO.File(Source("c", "extra.stl")));   // still followed
            Assert.True(IOFile.Exists(Path.Combine(Folder(tRestored), "extra.stl")));
        }
    }
}

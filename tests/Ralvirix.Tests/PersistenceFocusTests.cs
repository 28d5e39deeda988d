/*
 * Holds two test classes. PersistenceTests round-trips orders through SerializationService, which
 * writes catalogue objects as their PersistentPageTable addresses and resolves them only when they
 * are used, and round-trips STL scans through ScanSerializationService import and export.
 * FocusTests drives UserFocusService's edit processes and checks which process and order end up
 * active. Before each switch it records the order whose process is being left.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using HelixToolkit.SharpDX.Core;
using Prism.Events;
using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Environment.Events;
using Ralvirix.Models.Editing;
using Ralvirix.Models.IO;
using Ralvirix.Models.Jaws;
using Ralvirix.Models.Orders;
using Ralvirix.Services.Editing;
using Ralvirix.Services.Persistence;
using SharpDX;
using Xunit;
using IOFile = System.IO.File;
using FocusState = (Ralvirix.Models.Orders.OrderBase Process, Ralvirix.Models.Orders.OrderBase Order, int Count);

namespace Ralvirix.Tests
{
    public class PersistenceTests : IDisposable
    {
        /// <summary>
        /// A temporary folder for each test, deleted recursively in Dispose.
        /// </summary>
        private readonly string _Dir = Directory.CreateTempSubdirectory("ralvirix-persistence-").FullName;
        private readonly SerializationService _Serializer = new SerializationService();
        private readonly ScanSerializationService _Scans = new ScanSerializationService();

        /// <summary>
        /// Resets the static table so addresses from other tests cannot resolve here.
        /// </summary>
        public PersistenceTests() { PersistentPageTable.Instance = null; }
        private string At(params string[] p) => Path.Combine(p.Prepend(_Dir).ToArray());
        public void Dispose() { Directory.Delete(_Dir, true); }
        /// <summary>
        /// Registers the object under the catalogue.default prefix, the form of address written
        /// into exchange.json.
        /// </summary>
        private static void Establish(string pAddress, object p) => PersistentPageTable.Instance.Establish("catalogue.default." + pAddress, p);

        [Fact]
        public void OrderComesBackAsItsTypeWithReferencesResolvedLazily()
        {
            var tMaxilla = new ScanType { Name = "maxilla", IsMaxilla = true };
            var tShape = new ModelShape { Name = "quadrant" };
            Establish("st.maxilla", tMaxilla);
            Establish("ms.quadrant", tShape);
            var tOrder = new OrderConfigurable { PrintModelShape = tShape };
            tOrder.ForPatient.Surname = "Müller";
            tOrder.Files.Add(new Scan { Path = "jaw.stl", Type = tMaxilla });
            tOrder.Files.Add(new Models.IO.File("notes.pdf"));
            tOrder.EditJaw.AddToothSpotModifier(new Implant(), tOrder.EditJaw.ToothSpots.First(t => t.Name == "36"));

            string tFolder = Directory.CreateDirectory(At(tOrder.FixedUniqueId)).FullName;
            _Serializer.ObjectToFile(tOrder, tFolder, "exchange.json");
            string tText = IOFile.ReadAllText(Path.Combine(tFolder, "exchange.json"));
            Assert.Contains("catalogue.default.st.maxilla", tText);
            Assert.DoesNotContain("is-maxilla", tText);   // the address only

            // A new table, its addresses established only after reading.
            PersistentPageTable.Instance = null;
            // Read before any address exists, so references must resolve lazily on first access,
            // not while reading.
            var tRead = Assert.IsType<OrderConfigurable>(_Serializer.FileToObject<OrderBase>(tFolder, "exchange.json"));
            var tMaxillaNow = new ScanType { Name = "maxilla", IsMaxilla = true };
            Establish("st.maxilla", tMaxillaNow);
            Establish("ms.quadrant", tShape);

            Assert.Equal((tOrder.FixedUniqueId, "Müller"), (tRead.FixedUniqueId, tRead.ForPatient.Surname));
            Assert.Equal(new[] { typeof(Scan), typeof(Models.IO.File) }, tRead.Files.Select(t => t.GetType()));
            // Resolves to the object established after reading, not to the original instance.
            Assert.Same(tMaxillaNow, ((Scan)tRead.Files[0]).Type);
            Assert.Same(tShape, tRead.PrintModelShape);
            // The modifier's concrete type survives serialisation.
            Assert.IsType<Implant>(tRead.EditJaw.ToothSpots.First(t => t.Name == "36").Modifier);
        }

        [Fact]
        public void StringToFileCreatesTheFolderAndNeverThrows()
        {
            _Serializer.StringToFile(At("order"), "Details.txt", "Auftrag");
            Assert.Equal("Auftrag", IOFile.ReadAllText(At("order", "Details.txt")));
            // A folder cannot be created under a file; the call must return without throwing,
            // which is this line's only check.
            _Serializer.StringToFile(At("order", "Details.txt"), "x.txt", "under a file");
        }

        // A unit square in z = 0: two counter-clockwise triangles sharing an edge.
        private static readonly Vector3[] _Square = { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 1, 0), new Vector3(0, 0, 0), new Vector3(1, 1, 0), new Vector3(0, 1, 0) };

        /// <summary>
        /// Expands the indices into a list of triangle corners, so meshes compare regardless of how
        /// vertices are shared.
        /// </summary>
        private static List<Vector3> Corners(MeshGeometry3D p) => p.Indices.Select(t => p.Positions[t]).ToList();

        /// <summary>
        /// Passing true gives a token that is already cancelled.
        /// </summary>
        private Task<MeshGeometry3D> Import(string pName, bool pCancelled = false) => _Scans.ImportAsync(new Scan { Path = At(pName) }, new CancellationToken(pCancelled));

        [Fact]
        public async Task StlImportMergesCornersExportReadsBackAndCancelThrows()
        {
            using (var tWriter = new BinaryWriter(IOFile.Create(At("binary.stl"))))
            {
                // Binary STL layout: an 80-byte header, a uint32 triangle count, then for each
                // triangle a normal and three vertices as float triples, followed by a ushort
                // attribute.
                tWriter.Write(new byte[80]);
                tWriter.Write(2u);
                for (int tT = 0; tT < 2; tT++)
                {
                    // Each triangle writes UnitZ as its normal, then its three corners taken from
                    // _Square.
                    foreach (var tV in _Square.Skip(3 * tT).Take(3).Prepend(Vector3.UnitZ))
                    { tWriter.Write(tV.X); tWriter.Write(tV.Y); tWriter.Write(tV.Z); }
                    tWriter.Write((ushort)0);
                }
            }
            // The third vertex is written as 1.0 and 1e0 after a leading space, so the parser must
            // accept other spellings of the same numbers.
            IOFile.WriteAllText(At("ascii.stl"), "solid sq\nfacet normal 0 0 1\nouter loop\nvertex 0 0 0\nvertex 1 0 0\n vertex 1.0 1e0 0\nendloop\nendfacet\n"
                + "facet normal 0 0 1\nouter loop\nvertex 0 0 0\nvertex 1 1 0\nvertex 0 1 0\nendloop\nendfacet\nendsolid sq\n");
            var tBinary = await Import("binary.stl");

            // Six corners merge into four positions: the corners (0,0,0) and (1,1,0) that both
            // triangles share become indices 0 and 2 in each.
            Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, tBinary.Indices);
            Assert.Equal(_Square.Distinct(), tBinary.Positions);
            Assert.All(tBinary.Normals, t => Assert.Equal(Vector3.UnitZ, t));
            // The ASCII import is compared by corners only, so merging is not asserted for it.
            Assert.Equal(_Square, Corners(await Import("ascii.stl")));

            // The export target is imported below by its FileName from the test folder, so
            // ProcessedFile places it beside the scan.
            var tTo = OrderConfigurable.ProcessedFile(new Scan { Path = At("binary.stl") });
            _Scans.Export(tBinary, tTo);
            Assert.Equal(_Square, Corners(await Import(tTo.FileName)));
            // With a cancelled token the import throws an OperationCanceledException or a subtype
            // of it.
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => Import(tTo.FileName, true));
        }
    }

    public class FocusTests
    {
        private readonly EventAggregator _Events = new EventAggregator();
        private readonly UserFocusService _Focus;
        /// <summary>
        /// _A is the configurable order; _B and _C are minimum orders.
        /// </summary>
        private readonly OrderBase _A = new OrderConfigurable(), _B = new OrderMinimum(), _C = new OrderMinimum();
        private readonly List<OrderBase> _Written = new List<OrderBase>();   // as the synchronizer writes them
        private OrderEditing Info => _Focus.OrderEditingInfo;
        /// <summary>
        /// Packs the active process's order, the active order and the number of open processes into
        /// one tuple for comparison.
        /// </summary>
        private FocusState State => (Info.ActiveProcess?.Order, Info.ActiveOrder, Info.Processes.Count);

        public FocusTests()
        {
            PersistentPageTable.Instance = null;
            _Focus = new UserFocusService(_Events);
            // Records the order of the outgoing process before each switch.
            Info.ActiveProcessWillChange += (pOld, pNew) => { if (pOld != null) _Written.Add(pOld.Order); };
            // Whenever a process becomes active, ActiveOrder already holds its order when the
            // event fires.
            Info.ActiveProcessChanged += (pOld, pNew) => { if (pNew != null) Assert.Same(pNew.Order, Info.ActiveOrder); };
        }

        private void Edit(params OrderBase[] p) { foreach (var t in p) _Focus.EditOrder(t); }

        [Fact]
        public void EditOpensOneProcessPerOrderAndSelectFocusesWithoutOpening()
        {
            // Editing _A again reuses its process, so two processes stay open. The records show _A
            // when _B took over and _B when _A returned.
            Edit(_A, _B, _A);
            Assert.Equal((_A, _A, 2), State);
            Assert.Equal(new[] { _A, _B }, _Written);

            _Focus.SelectOrder(_B);
            Assert.Equal((_B, _B, 2), State);
            _Focus.SelectOrder(_C);
            // Selecting an order without a process clears the active process but still sets the
            // active order.
            Assert.Equal<FocusState>((null, _C, 2), State);
            // Selecting an order opened no process for _C.
            Assert.Null(_Focus.OrderToProcess(_C));
        }

        [Fact]
        public void StoppingAnActiveProcessMovesTheFocusFirst()
        {
            Edit(_A, _B, _C);
            _Written.Clear();
            _Focus.StopOrderEditProcess(_Focus.OrderToProcess(_A));   // inactive: nothing written
            Assert.Empty(_Written);
            _Focus.StopOrderEditProcess(_Focus.OrderToProcess(_C));   // active: its neighbour takes over
            Assert.Equal((_B, _B, 1), State);
            // Stopping the last process leaves neither a process nor an order.
            _Focus.StopOrderEditProcess(Info.ActiveProcess);
            Assert.Equal<FocusState>((null, null, 0), State);

            // Null and a process the service does not hold are ignored and write nothing, so only
            // _C and _B were recorded.
            _Focus.StopOrderEditProcess(null);
            _Focus.StopOrderEditProcess(new OrderEditProcess { Order = _A });
            Assert.Equal(new[] { _C, _B }, _Written);
        }

        [Fact]
        public void HomeClearsTheFocusAndObliterationClosesEverything()
        {
            Edit(_A, _B);
            // Homesick clears the focus but keeps both processes open.
            _Events.GetEvent<Homesick>().Publish();
            Assert.Equal<FocusState>((null, null, 2), State);

            Edit(_A);
            // ObliterateConfidentialData also closes every process.
            _Events.GetEvent<ObliterateConfidentialData>().Publish();
            Assert.Equal<FocusState>((null, null, 0), State);
        }
    }
}

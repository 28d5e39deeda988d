/*
 * These tests run the order-sending services against a customer check service and an FTPS server
 * running locally. Each test gets its own temporary XDG_DATA_HOME and a UserService that the
 * constructor signs in as customer 4711; Dispose restores the variable and deletes the folder.
 * Static helpers build configurable orders with one scan per jaw and attach tooth-spot modifiers.
 * These orders feed OrderAnalysisService, and then the job codes and document text of
 * OrderToRalvirixStaffService. The last test joins OrderService, the persistent synchronizer, an
 * FTPS-backed IFtpService and OutboxService, sends a minimal order, waits for the upload job and
 * reads the zip back from the server's folder on disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using Prism.Events;
using Ralvirix.Models.IO;
using Ralvirix.Models.Jaws;
using Ralvirix.Models.Orders;
using Ralvirix.Services.Editing;
using Ralvirix.Services.Orders;
using Ralvirix.Services.Persistence;
using Ralvirix.Services.SolsaLix;
using Ralvirix.Services.SolsaLix.Models;
using Ralvirix.Services.Synchronization;
using Ralvirix.Services.User;
using Xunit;
using File = Ralvirix.Models.IO.File;
using Job = Ralvirix.Environment.Models.Job;
using State = FTPUploader.Job.FTPJobState;

namespace Ralvirix.Tests
{
    /// <summary>
    /// Sending orders (Ralvirix.Services.SolsaLix) through the services as the program joins them,
    /// signed in at the CustomerCheck stand-in, uploading to the FTPS stand-in (both started by
    /// test.sh).
    /// </summary>
    public class SolsaLixTests : IDisposable
    {
        /// <summary>
        /// This is the server-side folder where uploaded zips land. The send test opens the zip
        /// straight from this path and deletes it afterwards. FTPS_DIR overrides the default.
        /// </summary>
        static readonly string Dir = System.Environment.GetEnvironmentVariable("FTPS_DIR") ?? "/home/ftpuser/in/";
        /// <summary>
        /// Order adds one scan of each type, so the analysis sees one usable scan per jaw unless a
        /// jaw is left out.
        /// </summary>
        static readonly ScanType Upper = new ScanType { Name = "OK", IsMaxilla = true }, Lower = new ScanType { Name = "UK", IsMandible = true };
        /// <summary>
        /// Its default job "200 130" comes first in every job list below and is the whole Jobs line
        /// of the minimum document.
        /// </summary>
        static readonly ManufacturableScanType Jig = new ManufacturableScanType { Name = "Jig", JobDefault = new Job { Name = "200 130" } };

        /// <summary>
        /// xUnit creates one instance per test, so every test gets a fresh folder and no working
        /// folder or snapshot carries over.
        /// </summary>
        readonly string _DataHome = Directory.CreateTempSubdirectory("ralvirix-solsalix-").FullName;
        readonly string _OldDataHome = System.Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        readonly EventAggregator _Events = new EventAggregator();
        readonly UserService _User;

        public SolsaLixTests()
        {
            // This has to happen before LoginAsync, which lays the working path out under
            // XDG_DATA_HOME (UserServiceTests expects <XDG_DATA_HOME>/Ralvirix/<customer>).
            System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", _DataHome);
            _User = new UserService(_Events, new SerializationService());
            (_User.AuthenticationInfo.CustomerNumber, _User.AuthenticationInfo.InvoiceNumber) = ("4711", "R-2024-0815");
            // A constructor cannot await, so the login blocks here. The assert stops every test
            // early if the pair is rejected or the service is not reachable.
            _User.LoginAsync().GetAwaiter().GetResult();
            Assert.True(_User.AuthenticationInfo.IsAuthenticated);
        }

        public void Dispose()
        {
            System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", _OldDataHome);
            // The delete is recursive because the login created the customer's working folder
            // inside.
            Directory.Delete(_DataHome, true);
        }

        static Scan NewScan(string pPath, ScanType pType, bool pOverrides = false) => new Scan { Path = pPath, Type = pType, Overrides = pOverrides };
        /// <summary>
        /// First throws InvalidOperationException when no tooth spot carries the name, so a
        /// mistyped spot fails the test at setup.
        /// </summary>
        static ToothSpot Spot(OrderConfigurable p, string pName) => p.EditJaw.ToothSpots.First(t => t.Name == pName);
        static void Modify(OrderConfigurable p, string pSpot, ToothSpotModifierBase pModifier) => p.EditJaw.AddToothSpotModifier(pModifier, Spot(p, pSpot));
        /// <summary>
        /// Joining the names with "|" lets a whole job list be compared as one string, order
        /// included.
        /// </summary>
        static string Codes(IEnumerable<Job> pJobs) => string.Join("|", pJobs.Select(t => t.Name));

        /// <summary>
        /// pQuadrant switches the model shape so the analysis prints quadrants instead of whole
        /// bones. Only the maxilla duplicate is requested by default.
        /// </summary>
        static OrderConfigurable Order(bool pQuadrant, bool pMaxilla = true, bool pMandible = true)
        {
            var tOrder = new OrderConfigurable
            {
                Type = OrderTypes.DesignPending, Tag = "A",
                PrintModelShape = new ModelShape { Name = "Kiefer", IsQuadrant = pQuadrant },
                ModelDuplicateInfo = new ModelDuplicates { Name = "Dublette OK", DuplicateMaxilla = true },
                MaterialModel = new Material { Name = "Gips" }, MaterialStump = new Material { Name = "Gips" },
            };
            if (pMaxilla) tOrder.Files.Add(NewScan("u.stl", Upper));
            if (pMandible) tOrder.Files.Add(NewScan("l.stl", Lower));
            return tOrder;
        }

        // Both jaws, an additional scan, a jig, implants, stump, neighbour, cut gingiva, second stump material.
        static OrderConfigurable FullOrder()
        {
            var tOrder = Order(false);
            tOrder.MaterialStump = new Material { Name = "Harz" };
            // The overriding second upper scan is the one the document reports as "Oberkiefer:
            // u2.stl".
            tOrder.Files.Add(NewScan("u2.stl", Upper, true));
            tOrder.Files.Add(NewScan("jig.stl", Jig));
            Modify(tOrder, "11", new Implant { Manufacturer = new ImplantManufacturer { Name = "Straumann" }, System = new ImplantSystem { Name = "BLT" } });
            // With no listed manufacturer, the document shows the custom description and "System:
            // Leer".
            Modify(tOrder, "12", new Implant { Manufacturer = new AnyOtherManufacturer(), CustomSystemDescription = "Eigenbau" });
            Modify(tOrder, "13", new Stump()); Modify(tOrder, "14", new Neighbouring());
            Spot(tOrder, "15").CutGingiva = true;
            return tOrder;
        }

        /// <summary>
        /// A new service is built per call, using the real analysis unless a test injects one such
        /// as FailingAnalysis.
        /// </summary>
        OrderToRalvirixStaffService Staff(IOrderAnalysisService pAnalysis = null) => new OrderToRalvirixStaffService(_User, pAnalysis ?? new OrderAnalysisService());

        /// <summary>
        /// Every call throws, which makes the document text fall back for the Jobs token alone.
        /// </summary>
        class FailingAnalysis : IOrderAnalysisService { public OrderReport AnalyseOrder(OrderConfigurable p) => throw new InvalidOperationException(); }

        [Fact]
        public void AnalysisKeepsScannedJawsAndModifiedSidesModifiedFirst()
        {
            var tAnalysis = new OrderAnalysisService();
            // No maxilla scan: 1 and 2 go, 3 and 4 merge into their bone; only its duplicate counts.
            var tOrder = Order(false, pMaxilla: false);
            // Both duplicates are requested, but with the maxilla scan missing only the mandible's
            // counts, giving DuplicateJobCount 1.
            tOrder.ModelDuplicateInfo.DuplicateMandible = true;
            var tReport = tAnalysis.AnalyseOrder(tOrder);
            // Bones[0] is the maxilla and Bones[1] the mandible, as the ordering in the second
            // case shows.
            Assert.Equal(new TeethHolderBase[] { tOrder.EditJaw.Bones[1] }, tReport.Prints);
            Assert.True(tReport.Prints[0].IsFirst);
            // The tuple reads as 1 usable scan, 3 design jobs, 1 duplicate job and 0 additional
            // scans.
            Assert.Equal((1, 3, 1, 0), (tReport.UsableScanCount, tReport.DesignJobCount, tReport.DuplicateJobCount, tReport.AdditionalScanCount));

            // Whole jaws: the modified mandible first.
            tOrder = Order(false);
            Modify(tOrder, "36", new Stump());
            tReport = tAnalysis.AnalyseOrder(tOrder);
            Assert.Equal(new TeethHolderBase[] { tOrder.EditJaw.Bones[1], tOrder.EditJaw.Bones[0] }, tReport.Prints);
            Assert.True(tOrder.EditJaw.Bones[1].IsFirst);

            // Quadrant mode: the unmodified right side (1, 4) goes, the modified quadrant 3 first.
            tOrder = Order(true);
            Modify(tOrder, "34", new Stump());
            // The flattened list holds the maxilla's quadrants at indices 0 and 1 and the
            // mandible's at 2 and 3. Index 2 holds spot 34.
            var tQuadrants = tOrder.EditJaw.Bones.SelectMany(t => t.Quadrants).ToList();
            tReport = tAnalysis.AnalyseOrder(tOrder);
            Assert.Equal(new TeethHolderBase[] { tQuadrants[2], tQuadrants[1] }, tReport.Prints);
            Assert.True(tQuadrants[2].IsFirst);

            // Cut gingiva alone keeps its side (right), the unmodified left goes.
            tOrder = Order(true);
            Spot(tOrder, "15").CutGingiva = true;
            // The names are sorted so the check holds whatever order the prints come in.
            Assert.Equal("1|4", string.Join("|", tAnalysis.AnalyseOrder(tOrder).Prints.Select(t => t.Name).OrderBy(t => t)));
        }

        [Fact]
        public void JobsOfAConfigurableOrder()
        {
            var tOrder = FullOrder();
            // jig, 3 designs, masks, duplicate + mask, other workmodel, upper jaw (1 more implant,
            // 2 stumps, gingiva, stump material), lower jaw.
            Assert.Equal("200 130|200 100|200 100|200 100|200 207|200 207|200 211|200 207|200 221|200 201|200 160|200 165|200 165|200 170|200 209|200 201",
                Codes(Staff().DetermineJobs(tOrder)));

            // Designed: no masks; orthodontic: one fixed job per print instead of the breakdown.
            tOrder.Type = OrderTypes.Designed;
            tOrder.PrintModelShape = new ModelShape { Name = "KFO", IsOrthodontist = true };
            // The orthodontic shape reduces the 16 jobs above to 8, with one "200 007" per print.
            Assert.Equal("200 130|200 101|200 101|200 101|200 211|200 221|200 007|200 007", Codes(Staff().DetermineJobs(tOrder)));
        }

        [Fact]
        public void MinimumDocumentFillsEveryTokenEmptyOnesWithTheDefault()
        {
            // A fixed SentTime keeps the text stable. Both sides format it with ToString("g") in
            // the current culture.
            var tOrder = new OrderMinimum { SentTime = new DateTime(2024, 5, 6, 7, 8, 0) };
            tOrder.Files.Add(NewScan("jig.stl", Jig));
            // A plain File has no scan type, so its {Type} token stays as written. The unset
            // remarks, by contrast, become "Leer".
            tOrder.Files.Add(new File("notes.pdf"));
            Assert.Equal("Minimaler Auftrag\nKundennummer: 4711\nAuftrags-ID: " + tOrder.ExchangeId + "\nGesendet: " + tOrder.SentTime.ToString("g")
                + "\nAnmerkungen: Leer\nJobs: 200 130\n\nAnhänge: Situation 1\nDatei: jig.stl\nTyp: Jig\n\nSituation 1\nDatei: notes.pdf\nTyp: {Type}\n\n",
                Staff().CreateDocumentText(tOrder));
        }

        [Fact]
        public void ConfigurableDocumentFillsEveryTokenKeepsJobsOnFailure()
        {
            var tOrder = FullOrder();
            tOrder.Files.Add(new File("notes.pdf"));
            (tOrder.ForPatient.PatientNumber, tOrder.ForPatient.Surname, tOrder.ForPatient.Forename) = ("P-7", "Berg", "Anna");
            (tOrder.Doctor.FullName, tOrder.Technician.FullName) = ("Dr. Ott", "Lutz");
            var tText = Staff().CreateDocumentText(tOrder);
            // No "{" left in the text means every token was replaced.
            Assert.DoesNotContain("{", tText);
            foreach (var tPart in new[] { "Jobs: 200 130\n200 100\n", "Auftragsart: " + OrderTypes.DesignPending.Name + "\n", "Patienten-Nr.: P-7\n", "Patient: Berg, Anna\n", "Operateur: Dr. Ott\n",
                "Techniker: Lutz\n", "Modellform: Kiefer\n", "Material Modell: Gips\n", "Material Stumpf: Harz\n", "Merk.: A\n", "Zusätzliche Modelle: Dublette OK\n",
                "Oberkiefer: u2.stl\n", "Unterkiefer: Leer\n", "Zahn: 15\nModifikator: Gingiva\n",
                "Zahn: 11\nModifikator: Implantat\nSituation 2\nHersteller: Straumann\nSystem: BLT\nBeschreibung: Leer\n",
                "Zahn: 12\nModifikator: Implantat\nSituation 2\nHersteller: " + new AnyOtherManufacturer().Name + "\nSystem: Leer\nBeschreibung: Eigenbau\n" })
                Assert.Contains(tPart, tText);

            // When the analysis fails, the Jobs token stays literal and runs straight into the
            // attachments line, while the other tokens such as Merk. are still filled.
            tText = Staff(new FailingAnalysis()).CreateDocumentText(tOrder);
            Assert.Contains("Jobs: {Jobs}\nAnhänge: Situation 1", tText);
            Assert.Contains("Merk.: A\n", tText);
        }

        // Zips like FtpService and uploads through a real uploader with its account and relative name, pinning the SolsaLix hex certificate.
        class StandInFtpService : IFtpService
        {
            readonly FTPUploader.FTPSUploader _Uploader = new FTPUploader.FTPSUploader("127.0.0.1", true, "");

            public StandInFtpService()
            {
                // int.Parse throws if FTPS_PORT is set to something that is not a number.
                _Uploader.FTPSConfig.Port = int.Parse(System.Environment.GetEnvironmentVariable("FTPS_PORT") ?? "2121");
                // The file's text is hex and is converted to the certificate bytes. The relative
                // path climbs five folders from the test output directory to reach the source
                // tree.
                _Uploader.FTPSConfig.CertData = Convert.FromHexString(System.IO.File.ReadAllText(
                    Path.Combine(AppContext.BaseDirectory, "../../../../../src/Ralvirix.Services.SolsaLix/ftps_ralvirix.cer")));
                // Start comes before Login because the account is sent on a running uploader.
                _Uploader.Start();
                _Uploader.Login("ftp-user-3", "<FTP_PASSWORD>");
            }

            public FTPUploader.Job UploadFolder(string pLocalPath, string pTargetFolderName)
            {
                // ZipFile.CreateFromDirectory throws IOException when the destination exists, so a
                // zip left by an earlier send is removed first. File.Delete does nothing if the
                // file is missing.
                System.IO.File.Delete(pLocalPath + ".zip");
                // Passing false for includeBaseDirectory puts the entries at the zip root, which
                // is why the test expects bare names such as "Details.txt".
                ZipFile.CreateFromDirectory(pLocalPath, pLocalPath + ".zip", CompressionLevel.NoCompression, false);
                // The remote name is relative, so the zip ends up as <target>.zip in the account's
                // folder, which is what Dir points at.
                return _Uploader.QueueUpload(pLocalPath + ".zip", pTargetFolderName + ".zip");
            }

            /// <summary>
            /// The test's using declaration stops the uploader when the test method ends.
            /// </summary>
            public void Dispose() => _Uploader.Stop();
        }

        [Fact]
        public void SendOrderWritesZipsAndUploadsUnderTheExchangeId()
        {
            var tSerialization = new SerializationService();
            var tOrders = new OrderService(_Events, _User);
            var tSynchronizer = new OrderPersistentSynchronizer(tOrders, new UserFocusService(_Events), _User, tSerialization, _Events, new ScanSerializationService());
            using var tFtp = new StandInFtpService();
            var tOutbox = new OutboxService(Staff(), tSerialization, tFtp, _User, tSynchronizer);
            var tOrder = new OrderMinimum { Remarks = "Eilt" };
            // Registering the order lets the synchronizer persist it. It is removed again in the
            // finally block.
            tOrders.RegisterOrder(tOrder);
            // The attachment lives in the temporary data home, so Dispose deletes it.
            var tAttachment = Path.Combine(_DataHome, "notes.pdf");
            System.IO.File.WriteAllText(tAttachment, "pdf");
            tOrder.Files.Add(new File(tAttachment));
            var tRemote = Dir + tOrder.ExchangeId + ".zip";
            try
            {
                var tJob = tOutbox.SendOrder(tOrder);
                // SpinUntil gives up after 30 seconds without throwing. The next assert then
                // reports the job's state and error.
                SpinWait.SpinUntil(() => tJob.State == State.COMPLETED || tJob.State == State.FAILED, 30000);
                Assert.True(tJob.State == State.COMPLETED, $"{tJob.State}: {tJob.Error}");
                Assert.StartsWith("4711-", tOrder.ExchangeId);

                using var tZip = ZipFile.OpenRead(tRemote);
                // The entry names are sorted so the check does not depend on the order of entries
                // in the archive.
                Assert.Equal("Details.txt|exchange.json|notes.pdf", string.Join("|", tZip.Entries.Select(t => t.FullName).OrderBy(t => t)));
                using var tDetails = new StreamReader(tZip.GetEntry("Details.txt").Open());
                // The uploaded Details.txt must match text generated afresh for the same order.
                Assert.Equal(Staff().CreateDocumentText(tOrder), tDetails.ReadToEnd());
                // exchange.json is also read back from the local working folder named by
                // FixedUniqueId, to check that the remarks round-trip through serialization.
                Assert.Equal("Eilt", tSerialization.FileToObject<OrderMinimum>(Path.Combine(_User.WorkingPath, tOrder.FixedUniqueId), "exchange.json").Remarks);
            }
            finally
            {
                // The uploaded zip is removed even on failure so a rerun cannot read an old file.
                System.IO.File.Delete(tRemote);
                tOrders.RemoveOrder(tOrder);
            }
        }
    }
}

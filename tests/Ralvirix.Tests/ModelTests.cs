/*
 * Tests the order models, the order-editing coordinator and the localized strings. The order tests
 * check how a file list feeds the jaw slots, the additional slots and the change events, and how
 * duplicates and person names are validated. The editing test traces, through a shared log, the
 * order in which tools receive bones and activation hooks when the active process, order or tool
 * changes. The localization test checks each public string and the tokens of each document
 * template.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Models.Editing;
using Ralvirix.Models.IO;
using Ralvirix.Models.Jaws;
using Ralvirix.Models.Localization;
using Ralvirix.Models.Orders;
using Ralvirix.Models.PrintCreation;
using Xunit;

namespace Ralvirix.Tests
{
    public class OrderModelTests
    {
        /// <summary>
        /// The shared page table is reset so that each test starts empty.
        /// </summary>
        public OrderModelTests() { PersistentPageTable.Instance = null; }

        static readonly ScanType Maxilla = new ScanType { IsMaxilla = true };
        static readonly ScanType Mandible = new ScanType { IsMandible = true };

        [Fact]
        public void JawFilesAndAdditionalSlotsFollowFiles()
        {
            var tOrder = new OrderConfigurable();
            int tFilesChanged = 0, tJawFilesChanged = 0;
            tOrder.PropertyChanged += (s, e) => tJawFilesChanged += e.PropertyName == nameof(OrderConfigurable.FileJawBone) ? 1 : 0;
            tOrder.FilesChanged += (o, a) => { Assert.Same(tOrder, o); tFilesChanged++; };
            // A new order has two empty jaw slots and two empty additional slots.
            Assert.Equal(new File[4], tOrder.FileJawBone.Concat(tOrder.AdditionalFilesAsList));

            var tUpper = new Scan { Path = "a/upper.stl", Type = Maxilla };
            var tExtraLower = new Scan { Path = "a/extra.stl", Type = Mandible, Overrides = true };
            // Each add raises FilesChanged and a FileJawBone change, even the plain text file,
            // giving (3, 3). The upper scan fills jaw slot 0. The overriding lower scan goes to
            // the second additional slot rather than the jaw slot.
            tOrder.Files.Add(tUpper);
            tOrder.Files.Add(new File("a/notes.txt"));
            tOrder.Files.Add(tExtraLower);
            Assert.Equal((3, 3), (tFilesChanged, tJawFilesChanged));
            Assert.Equal(new File[] { tUpper, null }, tOrder.FileJawBone);
            Assert.Equal(new File[] { null, tExtraLower }, tOrder.AdditionalFilesAsList);
            Assert.False(tOrder.HasTooManyJaws);

            // Changing only a scan's type raises one more FileJawBone change and moves the scan to
            // the lower jaw slot.
            tUpper.Type = Mandible;
            Assert.Equal(4, tJawFilesChanged);
            Assert.Equal(new File[] { null, tUpper }, tOrder.FileJawBone);

            var tSecondLower = new Scan { Path = "b.stl", Type = Mandible };
            // A second lower scan without Overrides makes the jaws too many. One add and two
            // removals bring the counts to (6, 7).
            tOrder.Files.Add(tSecondLower);
            Assert.True(tOrder.HasTooManyJaws);
            tOrder.Files.Remove(tSecondLower);
            tOrder.Files.Remove(tExtraLower);
            Assert.False(tOrder.HasTooManyJaws);
            Assert.Equal(new File[] { null, null }, tOrder.AdditionalFilesAsList);
            Assert.Equal((6, 7), (tFilesChanged, tJawFilesChanged));

            // The processed file keeps the directory and inserts ".processed" before the
            // extension. Path.Combine supplies the platform's separator.
            Assert.Equal(System.IO.Path.Combine("a", "upper.processed.stl"), OrderConfigurable.ProcessedFile(tUpper).Path);
        }

        [Fact]
        public void DuplicatesCountTheDuplicatedJaws()
        {
            // PieceCount counts the duplicate flags that are set: none gives 0, one gives 1 and
            // two give 2.
            Assert.Equal(new[] { 0, 1, 2 }, new[] { new ModelDuplicates(), new ModelDuplicates { DuplicateMandible = true },
                new ModelDuplicates { DuplicateMaxilla = true, DuplicateMandible = true } }.Select(t => t.PieceCount));
        }

        [Fact]
        public void PersonValidatesTheNamePartsOfItsMode()
        {
            // In full-name mode a new person has an error, and a "surname, forename" value clears
            // the FullName error.
            var tFull = new Person(Person.eValidationMode.FULL_NAME);
            tFull.StartValidation();
            Assert.NotNull(tFull.Error);
            tFull.FullName = "Berg, Anna";
            Assert.Null(tFull["FullName"]);

            var tPatient = new Patient();
            tPatient.StartValidation();
            // A patient validates surname and forename separately. FullName is composed as
            // surname, comma, forename, and the leading spaces and digit of the forename are
            // expected to be dropped.
            tPatient.Surname = "Berg";
            Assert.True(tPatient["Surname"] == null && tPatient["Forename"] != null);
            tPatient.Forename = "  3Anna";
            Assert.Null(tPatient["Forename"]);
            Assert.Equal("Berg, Anna", tPatient.FullName);

            tFull = new Person(Person.eValidationMode.NONE);
            tFull.StartValidation();
            Assert.Null(tFull.Error);
        }
    }

    public class OrderEditingTests
    {
        public OrderEditingTests() { PersistentPageTable.Instance = null; }

        /// <summary>
        /// The tool logs its id on activation ("+"), on deactivation ("-") and on each bone
        /// assignment, so the test can check the order of these calls.
        /// </summary>
        class Tool : EditToolBase, IWantJawBones
        {
            readonly List<string> _Log;
            readonly string _Id;
            public ReadOnlyCollection<JawBone> Bones;
            public Tool(string pId, List<string> pLog) { _Id = pId; _Log = pLog; }
            public override void OnBecameActive() { _Log.Add(_Id + "+"); }
            public override void OnBecameInactive() { _Log.Add(_Id + "-"); }
            public ReadOnlyCollection<JawBone> JawBones { set { Bones = value; _Log.Add(_Id + (value == null ? " no bones" : " bones")); } }
        }

        [Fact]
        public void ActiveProcessHandsOverItsTool()
        {
            var tLog = new List<string>();
            var tEditing = new OrderEditing();
            var tOrder = new OrderConfigurable();
            tEditing.ActiveOrder = tOrder;
            Tool tFirst = new Tool("a", tLog), tSecond = new Tool("b", tLog);
            var tP1 = new OrderEditProcess { Order = tOrder, EditTool = tFirst };
            var tP2 = new OrderEditProcess { Order = tOrder, EditTool = tSecond };

            // These handlers log whether ActiveProcess still holds the old process when WillChange
            // fires and already holds the new one when Changed fires.
            tEditing.ActiveProcessWillChange += (o, n) => tLog.Add("will " + (tEditing.ActiveProcess == o));
            tEditing.ActiveProcessChanged += (o, n) => tLog.Add("changed " + (tEditing.ActiveProcess == n));

            tEditing.ActiveProcess = tP1;
            // The tool of the active process receives the active order's jaw bones.
            Assert.Same(tOrder.EditJaw.Bones, tFirst.Bones);
            tEditing.ActiveProcess = tP2;
            // The new tool gets its bones with the change; the hooks follow, old tool first.
            Assert.Equal(new[] { "will True", "a bones", "a+", "changed True", "will True", "b bones", "a-", "b+", "changed True" }, tLog);

            tLog.Clear();
            tEditing.ActiveProcess = tP2;   // the same process: nothing happens
            Assert.Empty(tLog);

            var tThird = new Tool("c", tLog);
            tP2.EditTool = tThird;   // a switch inside the active process is followed
            Assert.Same(tThird, tEditing.ActiveEditTool);

            // Changing the order logs nothing by itself. Setting the tool directly afterwards
            // gives it null bones from the minimum order, then deactivates c and activates b.
            tEditing.ActiveOrder = new OrderMinimum();
            tEditing.ActiveEditTool = tSecond;
            Assert.Null(tSecond.Bones);
            Assert.Equal(new[] { "c bones", "b-", "c+", "b no bones", "c-", "b+" }, tLog);

            // Clearing the process also clears the active tool.
            tEditing.ActiveProcess = null;
            Assert.Null(tEditing.ActiveEditTool);
        }
    }

    public class LocalizationTests
    {
        // The heading, then the token of each labelled line ("Datei: {FileName}" gives "{FileName}").
        static string[] Lines(string p) => p.Replace("\r\n", "\n").Split('\n').Select((t, i) => i == 0 ? t : t.Substring(t.IndexOf(": ") + 2)).ToArray();

        [Fact]
        public void EveryStringResolvesAndTemplatesCarryTheirTokens()
        {
            // Reflection finds each public static string property of Strings, and each must give a
            // non-empty value. The property name appears in the failure message.
            foreach (PropertyInfo tProperty in typeof(Strings).GetProperties(BindingFlags.Public | BindingFlags.Static).Where(t => t.PropertyType == typeof(string)))
                Assert.False(string.IsNullOrEmpty((string)tProperty.GetValue(null)), tProperty.Name);

            // Each template: its heading, then one labelled line per token the staff document fills.
            Assert.Equal("Leer", Strings.OrderDocument_EmptyEntryDefault_Text);
            // Each expectation lists the heading and then the tokens in line order, so renaming,
            // reordering or dropping a token in a template fails the test.
            Assert.Equal(new[] { "Minimaler Auftrag", "{CustomerNumber}", "{Id}", "{SentTime}", "{Remarks}", "{Jobs}", "{Files}" },
                Lines(Strings.OrderDocument_MinimumPrefab_Text));
            Assert.Equal(new[] { "Neuer Auftrag", "{CustomerNumber}", "{Id}", "{SentTime}", "{Remarks}", "{Jobs}", "{Files}", "{Type}",
                "{ForPatient.PatientNumber}", "{ForPatient.FullName}", "{Doctor.FullName}", "{Technician.FullName}", "{PrintModelShape}",
                "{MaterialModel}", "{MaterialStump}", "{Tag}", "{ModelDuplicateInfo}", "{AdditionalFiles[0]}", "{AdditionalFiles[1]}", "{Dental}" },
                Lines(Strings.OrderDocument_Prefab_Text));
            Assert.Equal(new[] { "Situation 1", "{FileName}", "{Type}" }, Lines(Strings.OrderDocument_PrefabScan_Text));
            Assert.Equal(new[] { "Abutment", "{Name}", "{Modifier}" }, Lines(Strings.OrderDocument_PrefabToothSpot_Text));
            Assert.Equal(new[] { "Situation 2", "{Manufacturer}", "{System}", "{CustomSystemDescription}" }, Lines(Strings.OrderDocument_PrefabImplant_Text));
        }
    }
}

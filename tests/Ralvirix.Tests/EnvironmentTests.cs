/*
 * Tests three parts of the environment library through their public behaviour. The first part is
 * the persistent page table, which pairs addresses with data. The second is ModelValidatableBase
 * validation, run once or on every read. The third is the synchronizer that keeps a list of
 * exposers in step with an observable model collection. The page-table tests reset the shared
 * static table in their constructor, which xUnit runs before each test.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Environment.Models;
using Ralvirix.Environment.Mvvm;
using Xunit;

namespace Ralvirix.Tests
{
    public class PersistentPageTableTests
    {
        /// <summary>
        /// Nulling the shared instance gives each test a fresh table. The tests then read Instance
        /// and use it at once, so a table is expected to be available after this reset.
        /// </summary>
        public PersistentPageTableTests() { PersistentPageTable.Instance = null; }

        [Fact]
        public void EstablishResolveDisband()
        {
            var tTable = PersistentPageTable.Instance;
            object tA = new object();
            // After this pairing, lookups work in both directions. Asking for the data as a string
            // gives null because the object is not a string, and a null address gives null rather
            // than throwing.
            tTable.Establish("a", tA);
            Assert.Same(tA, tTable.ResolveData<object>("a"));
            Assert.Equal("a", tTable.ResolveAddress(tA));
            Assert.Null(tTable.ResolveData<string>("a"));
            Assert.Null(tTable.ResolveData<object>(null));

            // Disbanding needs both halves of the pair to match. A different object under the same
            // address leaves the pair in place, as the next assertion checks.
            tTable.Disband("a", new object());   // not the pair: rejected
            Assert.Same(tA, tTable.ResolveData<object>("a"));
            tTable.Disband("a", tA);
            Assert.Null(tTable.ResolveData<object>("a"));
            Assert.Null(tTable.ResolveAddress(tA));
        }

        [Fact]
        public void RejectedPairLeavesTableInStep()
        {
            var tTable = PersistentPageTable.Instance;
            object tA = new object(), tB = new object();
            tTable.Establish("a", tA);
            // Neither rejected pair leaves anything behind. tB gains no address and "b" gains no
            // data, so both directions of the table still agree.
            tTable.Establish("a", tB);   // address taken
            tTable.Establish("b", tA);   // data addressed
            Assert.Same(tA, tTable.ResolveData<object>("a"));
            Assert.Null(tTable.ResolveAddress(tB));
            Assert.Null(tTable.ResolveData<object>("b"));
        }
    }

    public class ModelValidatableBaseTests
    {
        /// <summary>
        /// Property "P" is valid exactly while the public Valid field is true. A child passed in is
        /// registered under "C", so the child's errors count toward this model.
        /// </summary>
        class Probe : ModelValidatableBase
        {
            public bool Valid = true;
            public Probe(Probe pChild = null)
            {
                RegisterValidatableProperty("P", () => Valid);
                if (pChild != null)
                    RegisterValidatableChild("C", pChild);
            }
        }

        [Fact]
        public void OnceStoresResultsAndNotifies()
        {
            var tProbe = new Probe { Valid = false };
            var tChanged = new List<string>();
            tProbe.PropertyChanged += (s, e) => tChanged.Add(e.PropertyName);
            Assert.Null(tProbe["P"]);
            // Before ValidateOnce nothing has been checked, so the indexer gives null even though
            // Valid is false. Afterwards the stored error shows, Error gives the summary text, and
            // PropertyChanged names "P".
            tProbe.ValidateOnce();
            Assert.NotNull(tProbe["P"]);
            Assert.Equal("Has errors.", tProbe.Error);
            Assert.Contains("P", tChanged);
            tProbe.Valid = true;
            Assert.NotNull(tProbe["P"]);   // not validating continuously: the stored result stays
            // Dropping the stored results puts both the indexer and Error back to null.
            tProbe.ClearValidationResults();
            Assert.Null(tProbe["P"]);
            Assert.Null(tProbe.Error);
        }

        [Fact]
        public void StartValidatesOnEveryReadUntilStopped()
        {
            var tProbe = new Probe { Valid = false };
            // Continuous validation re-runs the rule on each read, so flipping Valid changes the
            // result at once. After StopValidation the last result (null) holds even though Valid
            // turns false.
            tProbe.StartValidation();
            Assert.NotNull(tProbe.Error);
            tProbe.Valid = true;
            Assert.Null(tProbe["P"]);
            Assert.Null(tProbe.Error);
            tProbe.StopValidation();
            tProbe.Valid = false;
            Assert.Null(tProbe["P"]);
        }

        [Fact]
        public void ChildErrorMakesParentInvalid()
        {
            var tChild = new Probe { Valid = false };
            var tParent = new Probe(tChild);
            // Only the parent is started, yet the child's own Error is expected to be non-null and
            // to follow Valid. Starting the parent is therefore expected to start the registered
            // child too, and the child's error surfaces on "C" and in the parent's summary.
            tParent.StartValidation();
            Assert.NotNull(tChild.Error);
            Assert.NotNull(tParent["C"]);
            Assert.Equal("Has errors.", tParent.Error);
            tChild.Valid = true;
            Assert.Null(tChild["P"]);
            Assert.Null(tParent["C"]);
            Assert.Null(tParent.Error);
        }
    }

    public class ModelExposerCollectionsSynchronizerTests
    {
        class Exposer : IExposesModel<string> { public string Model { get; set; } }

        [Fact]
        public void ExposersFollowTheModelsThroughAddRemoveAndClear()
        {
            var tModels = new ObservableCollection<string> { "a" };
            var tExposers = new List<Exposer>();
            var tRemoved = new List<string>();
            // The synchronizer is built over a collection that already holds "a", and that item is
            // later reported as removed, so construction creates its exposer. Each removal,
            // including the one done by Clear, raises ExposerRemoved with that exposer's model,
            // giving the order "a" then "b".
            var tSync = new ModelExposerCollectionsSynchronizer<string, Exposer, Exposer>(tModels, tExposers);
            tSync.ExposerRemoved += e => tRemoved.Add(e.Model);
            tModels.Add("b");
            tModels.Remove("a");
            Assert.Equal("b", Assert.Single(tExposers).Model);
            tModels.Clear();
            Assert.Empty(tExposers);
            Assert.Equal(new[] { "a", "b" }, tRemoved);
        }
    }
}

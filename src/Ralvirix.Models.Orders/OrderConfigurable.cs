using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Models.IO;
using Ralvirix.Models.Jaws;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace Ralvirix.Models.Orders
{
    /// <summary>
    /// An order configured in detail. Catalogue items are held through persistent references;
    /// the jaw, patient, doctor and technician are stored inline.
    /// </summary>
    [DataContract]
    public class OrderConfigurable : OrderMinimum
    {
        #region files

        /// <summary>
        /// [0] the maxilla scan, [1] the mandible scan of Files, null where there is none. Scans
        /// that override an additional slot are not jaw scans.
        /// </summary>
        public File[] FileJawBone => new File[] { Scans(false, true).FirstOrDefault(), Scans(false, false).FirstOrDefault() };

        /// <summary>
        /// Indexed by slot: [0] the overriding maxilla scan, [1] the overriding mandible scan, null
        /// where the slot is empty.
        /// </summary>
        public File[] AdditionalFiles => new File[] { Scans(true, true).FirstOrDefault(), Scans(true, false).FirstOrDefault() };

        public IList<File> AdditionalFilesAsList => AdditionalFiles;

        /// <summary>
        /// More maxilla or more mandible scans than FileJawBone has room for.
        /// </summary>
        public bool HasTooManyJaws => Scans(false, true).Count() > 1 || Scans(false, false).Count() > 1;

        /// <summary>
        /// Where the print input made from pFile is exported: "a/jaw.stl" gives "a/jaw.processed.stl".
        /// </summary>
        public static File ProcessedFile(File pFile)
        {
            return new File(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(pFile.Path), pFile.FileNameWithoutExtension + ".processed.stl"));
        }

        private IEnumerable<Scan> Scans(bool pOverrides, bool pMaxilla)
        {
            return Files.OfType<Scan>().Where(t => t.Overrides == pOverrides && t.Type != null && (pMaxilla ? t.Type.IsMaxilla : t.Type.IsMandible));
        }

        #endregion

        #region print settings

        [DataMember(Name = "edit-jaw")]
        public Jaw EditJaw { get; } = new Jaw();

        public ModelShape PrintModelShape
        {
            get => _PrintModelShapeRef.Data;
            set
            {
                _PrintModelShapeRef.Data = value;
                RaisePropertyChanged(nameof(PrintModelShape));
            }
        }
        [DataMember(Name = "print-model-shape-ref")]
        private PersistentReference<ModelShape> _PrintModelShapeRef = new PersistentReference<ModelShape>();

        /// <summary>
        /// Null until set.
        /// </summary>
        public ModelDuplicates ModelDuplicateInfo
        {
            get => _ModelDuplicateInfoRef.Data;
            set
            {
                _ModelDuplicateInfoRef.Data = value;
                RaisePropertyChanged(nameof(ModelDuplicateInfo));
            }
        }
        [DataMember(Name = "model-duplicate-info-ref")]
        private PersistentReference<ModelDuplicates> _ModelDuplicateInfoRef = new PersistentReference<ModelDuplicates>();

        public OrderType Type
        {
            get => _TypeRef.Data;
            set
            {
                _TypeRef.Data = value;
                RaisePropertyChanged(nameof(Type));
            }
        }
        [DataMember(Name = "type-ref")]
        private PersistentReference<OrderType> _TypeRef = new PersistentReference<OrderType>();

        public Material MaterialModel
        {
            get => _MaterialModelRef.Data;
            set
            {
                _MaterialModelRef.Data = value;
                RaisePropertyChanged(nameof(MaterialModel));
            }
        }
        [DataMember(Name = "material-model-ref")]
        private PersistentReference<Material> _MaterialModelRef = new PersistentReference<Material>();

        public Material MaterialStump
        {
            get => _MaterialStumpRef.Data;
            set
            {
                _MaterialStumpRef.Data = value;
                RaisePropertyChanged(nameof(MaterialStump));
            }
        }
        [DataMember(Name = "material-stump-ref")]
        private PersistentReference<Material> _MaterialStumpRef = new PersistentReference<Material>();

        #endregion

        #region details

        [DataMember(Name = "for-patient")]
        public Patient ForPatient { get; } = new Patient();

        [DataMember(Name = "doctor")]
        public Person Doctor { get; } = new Person(Person.eValidationMode.FULL_NAME);

        [DataMember(Name = "technician")]
        public Person Technician { get; } = new Person(Person.eValidationMode.FULL_NAME);

        [DataMember(Name = "tag")]
        public string Tag
        {
            get => _Tag;
            set => SetProperty(ref _Tag, value);
        }
        private string _Tag = "";

        #endregion

        /// <summary>
        /// Valid with every catalogue choice made, as the staff document reads them all, and with
        /// valid persons.
        /// </summary>
        public OrderConfigurable()
        {
            Files.CollectionChanged += OnFilesChanged;

            RegisterValidatableProperty(nameof(Type), () => Type != null);
            RegisterValidatableProperty(nameof(PrintModelShape), () => PrintModelShape != null);
            RegisterValidatableProperty(nameof(ModelDuplicateInfo), () => ModelDuplicateInfo != null);
            RegisterValidatableProperty(nameof(MaterialModel), () => MaterialModel != null);
            RegisterValidatableProperty(nameof(MaterialStump), () => MaterialStump != null);
            RegisterValidatableChild(nameof(ForPatient), ForPatient);
            RegisterValidatableChild(nameof(Doctor), Doctor);
            RegisterValidatableChild(nameof(Technician), Technician);
        }

        /// <summary>
        /// A scan's type and override flag decide its slot, so they are watched as well.
        /// </summary>
        private void OnFilesChanged(object pSender, NotifyCollectionChangedEventArgs pArgs)
        {
            pArgs.ForEachOldAndNew<File>(tOld => tOld.PropertyChanged -= OnFilePropertyChanged, tNew => tNew.PropertyChanged += OnFilePropertyChanged);
            RaisePropertyChanged(nameof(FileJawBone));
        }

        private void OnFilePropertyChanged(object pSender, PropertyChangedEventArgs pArgs)
        {
            if (pArgs.PropertyName == nameof(Scan.Type) || pArgs.PropertyName == nameof(Scan.Overrides))
                RaisePropertyChanged(nameof(FileJawBone));
        }
    }
}

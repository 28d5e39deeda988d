/*
 * A File tagged with a ScanType and an Overrides flag. The type is persisted only as a
 * PersistentReference under "type-ref", and a Scan counts as valid only when its Type is non-null.
 */
using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Environment.Models;
using System.Runtime.Serialization;

namespace Ralvirix.Models.IO
{
    [DataContract]
    public class Scan : File
    {
        public ScanType Type
        {
            get => _TypeRef.Data;
            set
            {
                // Assignment goes through the reference rather than a backing field, so the change
                // notification has to be raised by hand.
                _TypeRef.Data = value;
                RaisePropertyChanged( nameof( Type));
            }
        }
        [DataMember(Name = "type-ref")]
        private PersistentReference<ScanType> _TypeRef = new PersistentReference<ScanType>();

        [DataMember(Name = "overrides")]
        private bool _Overrides;
        public bool Overrides
        {
            get => _Overrides;
            set => SetProperty( ref _Overrides, value);
        }


        protected override File Clone() { return new Scan( this); }
        protected Scan( Scan pOrig) : base( pOrig)
        {
            // Copies the type into the clone; File.Copy sets the new Path afterwards.
            Type = pOrig.Type;

            SetupValidation();
        }

        public Scan() { SetupValidation(); }

        protected void SetupValidation()
        {
            RegisterValidatableProperty( nameof( Type), () => Type != null);
        }
    }
}

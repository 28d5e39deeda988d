/*
 * Describes a kind of scan by four serialized flags: gingiva, maxilla, mandible and alignment
 * reference. The remaining properties are derived from these flags.
 */
using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Environment.Models;
using System.Runtime.Serialization;

namespace Ralvirix.Models.IO
{
    [DataContract]
    public class ScanType : NamedBase, IProposesPersistentAdress
    {
        [DataMember(Name = "is-gingiva")]
        public bool IsGingiva { get; set; } = false;
        [DataMember( Name = "is-maxilla")]
        public bool IsMaxilla { get; set; } = false;
        [DataMember( Name = "is-mandible")]
        public bool IsMandible { get; set; } = false;
        [DataMember(Name = "is-alignment-reference")]
        public bool IsAlignmentReference { get; set; } = false;

        /// <summary>
        /// True when either jaw flag is set; for example, a maxilla-only type gives true, and
        /// IsDesignable follows this value.
        /// </summary>
        public bool IsJawPart => IsMaxilla | IsMandible;
        public bool WillBeMerged
        {
            get => IsGingiva;
            protected set => IsGingiva = value;
        }
        public bool IsDesignable => IsJawPart;

        /// <summary>
        /// Not marked as a DataMember, so it is left out of the serialized form.
        /// </summary>
        public string ProposedPersistentAdress { get; set; }
    }
}

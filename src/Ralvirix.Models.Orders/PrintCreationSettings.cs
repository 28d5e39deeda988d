/*
 * Carries print-creation options: serializable collections of named gingiva cuts and attachments,
 * plus a pair of jaw bone poses.
 */
using System.Collections.ObjectModel;

using Ralvirix.Models.Jaws;
using Ralvirix.Models.Users;
using Ralvirix.Environment.Models;
using System.Runtime.Serialization;
using Ralvirix.Environment.HelixExtensions;


namespace Ralvirix.Models.Orders
{
    [DataContract]
    public class PrintCreationSettings : ModelBase
    {
        [DataMember(Name = "gingiva-cuts")]
        public ObservableCollection<NamedBase> GingivaCuts { get; } = new ObservableCollection<NamedBase>();

        [DataMember(Name = "attachments")]
        public ObservableCollection<NamedBase> Attachments { get; } = new ObservableCollection<NamedBase>();

        /// <summary>
        /// Not a DataMember, so it is left out of serialization; the array length is fixed at two,
        /// though its elements can be replaced.
        /// </summary>
        public Pose[] JawBonePoses { get; } = new Pose[2];
    }
}

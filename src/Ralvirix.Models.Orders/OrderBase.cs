using Ralvirix.Environment.Models;
using Ralvirix.Models.Users;
using System;
using System.Runtime.Serialization;

namespace Ralvirix.Models.Orders
{
    /// <summary>
    /// The creator, day id, creation time, serial and creator customer stay null until the order
    /// service stamps them.
    /// </summary>
    [DataContract]
    public abstract class OrderBase : ModelValidatableBase
    {
        /// <summary>
        /// Made at construction and kept across save and restore; it names the order's folder and
        /// its address "orders.&lt;id&gt;", so it holds hex digits only.
        /// </summary>
        public string FixedUniqueId => _FixedUniqueId;
        [DataMember(Name = "fixed-unique-id")]
        private string _FixedUniqueId = Guid.NewGuid().ToString("N");

        [DataMember(Name = "creator-unique-id")]
        public string CreatorUniqueId { get; set; }

        [DataMember(Name = "day-unique-id")]
        public string DayUniqueId { get; set; }

        [DataMember(Name = "creation-time")]
        public DateTime? CreationTime { get; set; }

        [DataMember(Name = "serial-number")]
        public string SerialNumber { get; set; }

        [DataMember(Name = "creator")]
        public Customer Creator { get; set; }

        /// <summary>
        /// Changes not yet written to the order's folder; not serialized.
        /// </summary>
        public bool IsDirty { get; set; }
    }
}

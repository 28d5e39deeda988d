using Ralvirix.Models.IO;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Runtime.Serialization;

namespace Ralvirix.Models.Orders
{
    /// <summary>
    /// An order of files and remarks only.
    /// </summary>
    [DataContract]
    public class OrderMinimum : OrderBase
    {
        /// <summary>
        /// The name the order is uploaded under: creator, day id and serial, e.g.
        /// "4711-0786399-000"; parts not yet stamped stay empty.
        /// </summary>
        public string ExchangeId => $"{CreatorUniqueId}-{DayUniqueId}-{SerialNumber}";

        [DataMember(Name = "files")]
        public ObservableCollection<File> Files { get; } = new ObservableCollection<File>();

        /// <summary>
        /// Raised for every change of Files, with this order and the collection's arguments.
        /// </summary>
        public event Action<OrderMinimum, NotifyCollectionChangedEventArgs> FilesChanged;

        [DataMember(Name = "sent-time")]
        public DateTime SentTime
        {
            get => _SentTime;
            set => SetProperty(ref _SentTime, value);
        }
        private DateTime _SentTime;

        [DataMember(Name = "remarks")]
        public string Remarks
        {
            get => _Remarks;
            set => SetProperty(ref _Remarks, value);
        }
        private string _Remarks = "";

        [DataMember(Name = "is-sent")]
        public bool IsSent
        {
            get => _IsSent;
            set => SetProperty(ref _IsSent, value);
        }
        private bool _IsSent;

        public OrderMinimum()
        {
            Files.CollectionChanged += (s, a) => FilesChanged?.Invoke(this, a);
        }
    }
}

using System.Runtime.Serialization;

namespace Ralvirix.Environment.DotNetExtensions
{
    /// <summary>
    /// Refers to an object by its address in the PersistentPageTable; only the address is
    /// serialized, and it is resolved when the data is first read.
    /// </summary>
    [DataContract]
    public class PersistentReference<T> where T : class
    {
        public T Data
        {
            get { return _Data ?? (_Data = PersistentPageTable.Instance.ResolveData<T>(_Address)); }
            set
            {
                _Data = value;
                _Address = PersistentPageTable.Instance.ResolveAddress(value);
            }
        }

        [OnSerializing]
        private void OnSerializing(StreamingContext pContext)
        {
            // The data may have been addressed only after it was assigned.
            if (_Address == null)
                _Address = PersistentPageTable.Instance.ResolveAddress(_Data);
        }

        [DataMember(Name = "address")]
        private string _Address;

        private T _Data;
    }
}

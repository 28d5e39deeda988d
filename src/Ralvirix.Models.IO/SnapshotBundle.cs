/*
 * Holds keyed objects in a serialized list. Add appends without checking keys, so duplicate keys
 * are kept, and Get returns the first entry whose key matches.
 */
using Ralvirix.Environment.DotNetExtensions;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ralvirix.Models.IO
{
    [DataContract]
    public class SnapshotBundle
    {
        public void Add<T>( string pKey, T pInstance) 
            => _Entries.Add( new Entry() { Key = pKey, Instance = pInstance});

        public T Get<T>(string pKey) where T : class
        {
            foreach ( Entry e in _Entries)
            {
                if ( e.Key == pKey)
                {
                    // A type mismatch is passed to Require; if execution continues, the as-cast
                    // yields null.
                    ExceptionErrorHandling.Require(e.Instance is T, "entry instance type matches");
                    return e.Instance as T;
                }
            }
            // Reached only when no entry's key matched.
            ExceptionErrorHandling.Require( false, $"entry with key {pKey} found");
            return null;
        }

        [DataMember(Name = "entries")]
        protected ICollection<Entry> _Entries = new List<Entry>();

        [DataContract]
        public class Entry
        {
            [DataMember(Name = "key")]
            public string Key;
            [DataMember(Name = "instance")]
            public object Instance;
        }
    }
}

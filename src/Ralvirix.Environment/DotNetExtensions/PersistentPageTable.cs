/*
 * Keeps a two-way map between string addresses and data objects, so each can be found from the
 * other. Establish adds a pair to both dictionaries, Disband removes it from both, and the Resolve
 * methods only read them through the shared Instance.
 */
using System;
using System.Collections.Generic;
using Ralvirix.Environment;

namespace Ralvirix.Environment.DotNetExtensions
{
    public class PersistentPageTable
    {
        /// <summary>
        /// Only a null assignment takes effect; it drops the current table so the next read creates
        /// a new, empty one.
        /// </summary>
        public static PersistentPageTable Instance { get { return _Instance ?? (_Instance = new PersistentPageTable()); } set { if (value == null) _Instance = value; } }
        protected static PersistentPageTable _Instance = null;

        public void Establish<T>(string pAddress, T pData)
        {
            try
            {
                // Both checks run before either write, so an address or object already in use does
                // not leave the two maps out of step.
                ExceptionErrorHandling.Require(!_AddressToData.ContainsKey(pAddress), "address \"" + pAddress + "\" not allocated");
                ExceptionErrorHandling.Require(!_DataToAddress.ContainsKey(pData), "data not addressed");
                _AddressToData[pAddress] = pData;
                _DataToAddress[pData] = pAddress;
            }
            catch (Exception aException)
            {
                ExceptionErrorHandling.DealMessageError(aException);
            }
        }

        public void Disband<T>(string pAddress, T pData)
        {
            try
            {
                ExceptionErrorHandling.Require(_AddressToData.ContainsKey(pAddress), "address \"" + pAddress + "\" allocated");
                ExceptionErrorHandling.Require(_DataToAddress.ContainsKey(pData), "data addressed");
                _AddressToData.Remove(pAddress);
                _DataToAddress.Remove(pData);
            }
            catch (Exception aException)
            {
                ExceptionErrorHandling.DealMessageError(aException);
            }
        }

        public T ResolveData<T>(string pAddress) where T : class
        {
            if (String.IsNullOrEmpty(pAddress))
                return default(T);
            object aData;
            if (_AddressToData.TryGetValue(pAddress, out aData))
                return aData as T;
            return default(T);
        }

        public string ResolveAddress<T>(T pData)
        {
            // Checked first because a Dictionary throws on a null key.
            if (pData == null)
                return null;
            string aAddress;
            if (_DataToAddress.TryGetValue(pData, out aAddress))
                return aAddress;
            return null;
        }

        protected IDictionary<string, object> _AddressToData = new Dictionary<string, object>();
        /// <summary>
        /// Data keys are matched by the objects' Equals and GetHashCode.
        /// </summary>
        protected IDictionary<object, string> _DataToAddress = new Dictionary<object, string>();

        protected PersistentPageTable()
        {
        }
    }
}

using Newtonsoft.Json;
using Ralvirix.Environment.DotNetExtensions;
using System;
using System.IO;

namespace Ralvirix.Services.Persistence
{
    /// <summary>
    /// JSON through Json.NET, which follows the models' [DataContract]/[DataMember] names and runs
    /// their constructors. PersistentReference members write only their address and resolve it
    /// when first read.
    /// </summary>
    public class SerializationService : ISerializationService
    {
        /// <summary>
        /// Type names are written wherever the declared type differs (object members, base-typed
        /// orders).
        /// </summary>
        protected static readonly JsonSerializerSettings _Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            Formatting = Formatting.Indented,
        };

        /// <summary>
        /// The folder must exist: a removed order's folder is not created again.
        /// </summary>
        public void ObjectToFile(object pObject, string pFolderPath, string pFileName)
        {
            // Declared as object, so the root carries its type name too.
            System.IO.File.WriteAllText(Path.Combine(pFolderPath, pFileName), JsonConvert.SerializeObject(pObject, typeof(object), _Settings));
        }

        public T FileToObject<T>(string pFolderPath, string pFileName) where T : class
        {
            T tObject = JsonConvert.DeserializeObject<T>(System.IO.File.ReadAllText(Path.Combine(pFolderPath, pFileName)), _Settings);
            ExceptionErrorHandling.Require(tObject, pFileName + " content");
            return tObject;
        }

        public void StringToFile(string pFolderPath, string pFileName, string pText)
        {
            try
            {
                Directory.CreateDirectory(pFolderPath);
                System.IO.File.WriteAllText(Path.Combine(pFolderPath, pFileName), pText);
            }
            catch (Exception e)
            {
                e.DealMessageError();
            }
        }
    }
}

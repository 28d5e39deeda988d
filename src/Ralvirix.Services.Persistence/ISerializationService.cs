namespace Ralvirix.Services.Persistence
{
    /// <summary>
    /// Writes objects and texts into files and reads objects back; missing folders are created.
    /// </summary>
    public interface ISerializationService
    {
        /// <summary>
        /// Overwrites the file; the object's type is recorded, so it reads back as its own type.
        /// </summary>
        void ObjectToFile(object pObject, string pFolderPath, string pFileName);

        /// <summary>
        /// Throws when the file is missing or holds no T.
        /// </summary>
        T FileToObject<T>(string pFolderPath, string pFileName) where T : class;

        /// <summary>
        /// Never throws: a failure is reported, as the caller does not catch.
        /// </summary>
        void StringToFile(string pFolderPath, string pFileName, string pText);
    }
}

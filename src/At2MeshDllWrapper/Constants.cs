/*
 * Names the native library file that the wrappers' DllImport attributes load.
 */
namespace At2MeshDllWrapper
{
    class Constants
    {
        public const string LIBRARY_NAME = "at2meshdll.dll";
    }
}

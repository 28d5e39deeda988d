using System.Diagnostics;
using System.Reflection;

namespace Ralvirix.Environment.DotNetExtensions
{
    public static class AssemblyExtensions
    {
        /// <summary>
        /// Product name and version of the running program.
        /// </summary>
        public static FileVersionInfo GetApplicationInfo()
        {
            return FileVersionInfo.GetVersionInfo((Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location);
        }
    }
}

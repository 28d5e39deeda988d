/*
 * Builds WPF pack URIs for files embedded as resources of an assembly, and reads such a resource
 * fully into a byte array.
 */
using Ralvirix.Environment.DotNetExtensions;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Resources;

namespace Ralvirix.Environment.WpfExtensions
{
  public static class ResourceAccess
  {
    public static Uri PackUri(string pAssemblyName,
                              string pPathToFile)
    {
      return new System.Uri(
        "pack://application:,,,/" + pAssemblyName + ";component/" + pPathToFile,
        System.UriKind.Absolute);
    }


    /// <summary>
    /// Returns URI like: "pack://application:,,,/CallAssembly;component/pPathToFile"
    /// </summary>
    public static Uri PackUri(string pPathToFile)
    {
      // Uses the name of the assembly whose code called this overload.
      return PackUri(
        Assembly.GetCallingAssembly().GetName().Name,
        pPathToFile);
    }


    public static byte[] ReadAllBytes(Uri pFromResourcePackUri)
    {
      StreamResourceInfo tInfo = Application.GetResourceStream(pFromResourcePackUri);

      // The null-conditional keeps a missing resource info from failing here and leaves the null
      // stream to the Require call. The stream is disposed once its bytes are read.
      using (var tStream = tInfo?.Stream)
      {
        tStream.Require("tStream");
        
        return tStream.ReadAllBytes();
      }
    }
  }
}

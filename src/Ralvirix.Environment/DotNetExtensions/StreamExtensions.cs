using System.IO;

namespace Ralvirix.Environment.DotNetExtensions
{
    public static class StreamExtensions
    {
        /// <summary>
        /// Reads from the current position to the end; the stream need not be seekable.
        /// </summary>
        public static byte[] ReadAllBytes(this Stream pStream)
        {
            using (var tBuffer = new MemoryStream())
            {
                pStream.CopyTo(tBuffer);
                return tBuffer.ToArray();
            }
        }
    }
}

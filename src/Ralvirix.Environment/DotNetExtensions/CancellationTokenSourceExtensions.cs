using System.Threading;

namespace Ralvirix.Environment.DotNetExtensions
{
    public static class CancellationTokenSourceExtensions
    {
        /// <summary>
        /// Cancels the current source, if any, and puts a fresh one in its place, since a
        /// cancelled source cannot be reset.
        /// </summary>
        public static void CancelReuse(ref CancellationTokenSource pSource)
        {
            pSource?.Cancel();
            pSource = new CancellationTokenSource();
        }
    }
}

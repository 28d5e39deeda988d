using System;
using System.Diagnostics;

namespace Ralvirix.Environment.DotNetExtensions
{
    /// <summary>
    /// Shared error handling: Require throws when a condition fails, the Deal methods report an
    /// exception through Trace and never throw themselves.
    /// </summary>
    public static class ExceptionErrorHandling
    {
        public static void Require(this bool pCondition, string pWhatIsRequired)
        {
            if (!pCondition)
                throw new InvalidOperationException("Required: " + pWhatIsRequired);
        }

        public static void Require(this object? pObject, string pName)
        {
            Require(pObject != null, pName + " is not null");
        }

        public static void DealMessageError(this Exception pException)
        {
            Report(pException, TraceEventType.Error);
        }

        public static void DealMessageInfo(this Exception pException)
        {
            Report(pException, TraceEventType.Information);
        }

        private static void Report(Exception pException, TraceEventType pLevel)
        {
            try
            {
                string tText = pException?.GetType().Name + ": " + pException?.Message;
                if (pLevel == TraceEventType.Error)
                    Trace.TraceError(tText);
                else
                    Trace.TraceInformation(tText);
            }
            catch
            {
                // Reporting must never raise a second failure inside a catch block.
            }
        }
    }
}

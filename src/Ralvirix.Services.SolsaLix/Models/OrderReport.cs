/*
 * Holds the result of order analysis: which jaw scans exist, the job counts and the items to
 * print.
 */
using Ralvirix.Models.Jaws;
using System.Collections.Generic;

namespace Ralvirix.Services.SolsaLix.Models
{
    public class OrderReport
    {
        public bool HasMaxillaScan;
        public bool HasMandibleScan;
        public int AdditionalScanCount;
        public int DesignJobCount;
        public int DuplicateJobCount;
        public List<TeethHolderBase> Prints = new List<TeethHolderBase>();

        /// <summary>
        /// The number of jaw scans present: 0, 1 or 2.
        /// </summary>
        public int UsableScanCount => (HasMaxillaScan ? 1 : 0) + (HasMandibleScan ? 1 : 0);
    }
}

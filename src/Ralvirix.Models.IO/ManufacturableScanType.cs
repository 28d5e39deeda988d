/*
 * A ScanType that also carries a default Job, which starts out null.
 */
using Ralvirix.Environment.Models;

namespace Ralvirix.Models.IO
{
    public class ManufacturableScanType : ScanType, IManufacturable
    {
        public Job JobDefault { get; set; } = null;
    }
}

using Ralvirix.Environment.Models;
using Ralvirix.Models.Localization;

namespace Ralvirix.Models.Orders
{
    /// <summary>
    /// The two order types, addressed "ordertypes.dp" and "ordertypes.df" by the catalogue.
    /// </summary>
    public static class OrderTypes
    {
        /// <summary>
        /// The lab designs the models from the scans.
        /// </summary>
        public static OrderType DesignPending { get; } = new OrderType
        {
            Name = Strings.OrderConfigurator_Details_OrderTypeDesignHeader,
            DesignJob = new Job { Name = "200 100" }
        };

        /// <summary>
        /// The models come designed and are used as they are.
        /// </summary>
        public static OrderType Designed { get; } = new OrderType
        {
            Name = Strings.OrderConfigurator_Details_OrderTypePredesignedHeader,
            DesignJob = new Job { Name = "200 101" }
        };
    }
}

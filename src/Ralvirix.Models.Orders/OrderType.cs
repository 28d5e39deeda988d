using Ralvirix.Environment.Models;

namespace Ralvirix.Models.Orders
{
    /// <summary>
    /// How the models of an order come about; its design job is added once per design.
    /// </summary>
    public class OrderType : NamedBase
    {
        public Job DesignJob { get; set; }
    }
}

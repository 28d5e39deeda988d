namespace Ralvirix.Models
{
    /// <summary>
    /// Application modes
    /// </summary>
    public enum ApplicationMode
    {
        /// <summary>
        /// Members take the implicit values 0, 1 and 2, in this order.
        /// </summary>
        Submit,
        Print,
        Full
    }
}

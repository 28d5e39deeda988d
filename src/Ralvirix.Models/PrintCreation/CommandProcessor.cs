namespace Ralvirix.Models.PrintCreation
{
    /// <summary>
    /// The command history of one editing process, handed to the tools that want one.
    /// </summary>
    public class CommandProcessor
    {
    }
}

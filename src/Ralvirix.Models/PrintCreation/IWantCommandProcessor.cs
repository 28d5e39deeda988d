namespace Ralvirix.Models.PrintCreation
{
    /// <summary>
    /// A tool that records its commands in the history of the process it works in.
    /// </summary>
    public interface IWantCommandProcessor
    {
        CommandProcessor CommandProcessorToUse { set; }
    }
}

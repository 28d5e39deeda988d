namespace Ralvirix.Environment.DotNetExtensions
{
    /// <summary>
    /// An object that proposes the part of its persistent address that names it.
    /// </summary>
    public interface IProposesPersistentAdress
    {
        string ProposedPersistentAdress { get; set; }
    }
}

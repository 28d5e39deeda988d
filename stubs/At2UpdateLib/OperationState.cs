// Stand-in for At2UpdateLib (the maker's update library, not served): the progress of an update.
namespace At2UpdateLib
{
  public class OperationState
  {
    public OperationState(string name, double completion)
    {
      Name = name;
      Completion = completion;
    }

    /// <summary>What the update is doing now.</summary>
    public string Name { get; }

    /// <summary>Percent done, 0 to 100.</summary>
    public double Completion { get; }
  }
}

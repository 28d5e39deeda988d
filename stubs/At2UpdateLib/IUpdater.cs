// Stand-in for At2UpdateLib (the maker's update library, not served): an updater of the program.
using System;
using System.Threading.Tasks;

namespace At2UpdateLib.Interfaces
{
  public interface IUpdater<TVersion>
  {
    /// <summary>Installs the target version, reporting its progress.</summary>
    Task UpdateAsync(TVersion target, IProgress<OperationState> progress);
  }
}

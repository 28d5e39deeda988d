// Stand-in for At2UpdateLib (the maker's update library, not served): the offers are the subfolders of a local
// folder named by their version (e.g. 1.2.0), each holding that version's program files; installing copies them.
using At2UpdateLib.Interfaces;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace At2UpdateLib.Implementations
{
  public class FolderUpdater : IUpdater<Version_UriAndPath>
  {
    private readonly string _OfferFolder;
    private readonly Version _Current;
    private readonly string _InstallFolder;

    /// <summary>offerFolder empty or missing: nothing is offered. Versions are installed into installFolder/version.</summary>
    public FolderUpdater(string offerFolder, Version current, string installFolder)
    {
      _OfferFolder = offerFolder;
      _Current = current;
      _InstallFolder = installFolder;
    }

    public Version_UriAndPath FindNewerVersion()
    {
      if (string.IsNullOrEmpty(_OfferFolder) || !Directory.Exists(_OfferFolder))
        return null;
      return Directory.GetDirectories(_OfferFolder)
        .Select(folder => Version.TryParse(Path.GetFileName(folder), out Version version) && version > _Current
          ? new Version_UriAndPath(version, new Uri(Path.GetFullPath(folder)), Path.Combine(_InstallFolder, version.ToString()))
          : null)
        .Where(offer => offer != null)
        .OrderByDescending(offer => offer.Version)
        .FirstOrDefault();
    }

    /// <summary>Copies the offered files into a ".part" folder that becomes the target's Path once all are there.</summary>
    public Task UpdateAsync(Version_UriAndPath target, IProgress<OperationState> progress) => Task.Run(() =>
    {
      string source = target.Uri.LocalPath, part = target.Path + ".part";
      if (Directory.Exists(part))
        Directory.Delete(part, true);
      string[] files = Directory.GetFiles(source, "*", SearchOption.AllDirectories);
      for (int i = 0; i < files.Length; i++)
      {
        string relative = Path.GetRelativePath(source, files[i]), destination = Path.Combine(part, relative);
        progress?.Report(new OperationState(relative, 100.0 * i / files.Length));
        Directory.CreateDirectory(Path.GetDirectoryName(destination));
        File.Copy(files[i], destination);
      }
      Directory.CreateDirectory(part);
      if (Directory.Exists(target.Path))
        Directory.Delete(target.Path, true);
      Directory.Move(part, target.Path);
      progress?.Report(new OperationState(target.Path, 100));
    });
  }
}

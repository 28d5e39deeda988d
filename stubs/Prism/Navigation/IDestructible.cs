// Stand-in for Prism 8 (not served): IDestructible, for views and view models that release what they hold.
namespace Prism.Navigation
{
  public interface IDestructible
  {
    void Destroy();
  }
}

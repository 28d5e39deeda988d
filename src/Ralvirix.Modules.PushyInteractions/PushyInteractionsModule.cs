/*
 * The Prism module entry point for these interactions; its initialization step does no work.
 */
using Prism.Ioc;
using Prism.Modularity;

namespace Ralvirix.Modules.PushyInteractions
{
	public class PushyInteractionsModule : IModule
	{
		public void OnInitialized( IContainerProvider containerProvider )
		{
		}
	}
}

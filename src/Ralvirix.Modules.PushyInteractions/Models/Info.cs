/*
 * A plain informational interaction that uses only the base fields and adds none.
 */
namespace Ralvirix.Modules.PushyInteractions.Models
{
	public class Info : InteractionBase
	{
	}
}

/*
 * Contract for synchronous file selection that returns File-derived objects holding the chosen
 * paths.
 */
using Ralvirix.Models.IO;
using System.Collections.Generic;

namespace Ralvirix.Modules.PushyInteractions
{
	public interface IFileInteractionService
	{
		ICollection<T> SelectFilesSynchronous<T>() where T : File, new();
		T SelectFileSynchronous<T>() where T : File, new();
	}
}

/*
 * Lets the user pick one or several existing files through a Win32 open dialog and wraps each
 * chosen path in a new instance of the requested File type. Both public methods build their dialog
 * through CreateOpenDialog and differ only in multiselect. Any exception goes to
 * ExceptionErrorHandling.DealMessageError instead of reaching the caller.
 */
using Microsoft.Win32;
using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Models.IO;
using System;
using System.Collections.Generic;

namespace Ralvirix.Modules.PushyInteractions
{
	public class FileInteractionService : IFileInteractionService
	{
		public T SelectFileSynchronous<T>() where T : File, new()
		{
			// Stays null when the user cancels or an error occurs, so callers must check for null.
			var lReturn = default(T);

			try
			{
				OpenFileDialog lDialog = CreateOpenDialog(false);
				var lSelected = lDialog.ShowDialog();

				// ShowDialog returns a nullable bool, and comparing with true treats both false
				// and null as a cancel.
				if (lSelected == true)
				{
					T lKnown = new T();
					lKnown.Path = lDialog.FileName;

					lReturn = lKnown;
				}
			}
			catch (Exception ex) { ExceptionErrorHandling.DealMessageError(ex); }

			return lReturn;
		}

		public ICollection<T> SelectFilesSynchronous<T>() where T : File, new()
		{
			// On cancel or error this list stays empty, so the method never returns null.
			List<T> lReturn = new List<T>();

			try
			{
				OpenFileDialog lDialog = CreateOpenDialog(true);
				var lSelected = lDialog.ShowDialog();

				if (lSelected == true)
				{
					foreach (String lPath in lDialog.FileNames)
					{
						T lKnown = new T() { Path = lPath };
						lReturn.Add(lKnown);
					}
				}
			}
			catch (Exception ex) { ExceptionErrorHandling.DealMessageError(ex); }

			return lReturn;
		}

		protected OpenFileDialog CreateOpenDialog( bool pMultiselect )
		{
			var lReturn = new OpenFileDialog()
			{
				Multiselect = pMultiselect,
				CheckFileExists = true,
				CheckPathExists = true
			};

			return lReturn;
		}
	}
}

/*
 * Runs the ftpgui form in a WinForms message loop on an STA thread.
 */
using System;
using System.Windows.Forms;

namespace FTPSTest
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new ftpgui());
		}
	}
}

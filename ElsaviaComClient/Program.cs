using System;
using System.Windows.Forms;
using GalroRa.ElsaviaComClient.Forms;

namespace GalroRa.ElsaviaComClient
{
	static class Program
	{
	    /// <summary>
	    /// Set before Application.Run so other classes can reach the main window through it.
	    /// </summary>
	    public static FormMain MainForm;

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
		    MainForm = new FormMain();
		    Application.Run(MainForm); //Display the main window and wait for it to finish (the config is saved when it closes).
		}
	}
}

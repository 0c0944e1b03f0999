using System;
using System.Windows.Forms;
using ElsaviaRs485Configurator;

namespace ElsaviaRs485Client
{
	static class Program
	{
	    public static FormMain MainForm;
        private static Configuration _Cfg; 

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
            // The configuration is loaded before FormMain is created, so the form can read
            // Program.Cfg.
            _Cfg = new Configuration(); //Create the configuration object
            _Cfg.LoadConfig();          //Load the previously saved configuration

			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
		    MainForm = new FormMain();
		    Application.Run(MainForm); //Display the main window and wait for it to finish.
            // This runs only when Run returns normally. An unhandled exception skips the save.
            Cfg.SaveConfig();           //Save configuraiton on exit
		}

        /// <summary>
        /// Configuration object. 
        /// </summary>
        public static Configuration Cfg { get { return _Cfg; } }

    }
}

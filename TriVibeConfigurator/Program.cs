using System;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace TriVibeConfigurator
{
    static class Program
    {
        /// <summary>
        /// Configuration object (FormMain loads it on start and saves it on close).
        /// </summary>
        public static Config Cfg = new Config(Assembly.GetExecutingAssembly());

        /// <summary>
        /// Held by the live-data thread while it talks to the device.
        /// </summary>
        public static readonly object DeviceLock = new object();

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Both calls must run before the first window is created.
            // SetCompatibleTextRenderingDefault throws after that.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormMain());
        }

        /// <summary>
        /// Names of the serial ports present, sorted. Which USB-serial adapters count as TriVibe compatible is not
        /// known from the repository, so onlyCompatible lists every port.
        /// </summary>
        public static string[] DetectCommPorts(bool onlyCompatible)
        {
            // Names are sorted as text, so COM10 comes before COM2. Distinct drops any name that
            // is reported twice.
            return SerialPort.GetPortNames().Distinct().OrderBy(p => p).ToArray();
        }
    }
}

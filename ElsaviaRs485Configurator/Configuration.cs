using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using GalroRa.ElsaviaComDevice.Helpers;
using GalroRa.WinMLib;
using GalroRa.WinMLib.Attributes;

namespace ElsaviaRs485Configurator
{
    /// <summary>
    /// Holds the settings kept in Config.xml under CommonApplicationData\ElsaviaRS485Configurator,
    /// plus read-only application details taken from the assembly attributes.
    /// </summary>
    public class Configuration
    {
        /// <summary>
        /// Default configuration file name.
        /// </summary>
        public static readonly string ConfigFileName = "Config.xml";
        public static readonly string AppFolder = "ElsaviaRS485Configurator";
        public static readonly string DefaultComPort = "COM1";
        /// <summary>
        /// Also the fallback when a loaded RTU number falls outside 1..254.
        /// </summary>
        public static readonly int DefaultRTU = 1;

        /***********************************************************************************************
        ** Class variables
        ** These variables are saved in the configuration file and are available to the application.
        ***********************************************************************************************/
        public ConnectionSettings ConnSettings;      //Connection settings to connect to a Waveform captur device.
        /// <summary>
        /// Can be null until LoadConfig, SaveConfig or AddIPAddressToList assigns it.
        /// </summary>
        public List<string>       StoredDeviceAddresses;   //List of previously used device IPAddress

        /// <summary>
        /// Title of application. Read-only and generated from what is provided in the Assembly.
        /// </summary>
        public string Title
        {
            get 
            {
                //Can't be a const since attributes are not constant.            
                object[] a = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                // With no title attribute, or an empty one, the assembly file name without
                // extension is used.
                if(a.Length == 0) 
                    return Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
                AssemblyTitleAttribute an = (AssemblyTitleAttribute)a[0];
                return (an.Title == "") ? Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase) : an.Title;
            }
        }
        /// <summary>
        /// Description of application. Read-only and generated from what is provided in the Assembly.
        /// </summary>
        public string Description
        {
            get 
            {
                object[] a = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                if(a.Length == 0)
                    return "";
                return ((AssemblyDescriptionAttribute)a[0]).Description;
            }
        }
        /// <summary>
        /// Product name of application. Read-only and generated from what is provided in the Assembly.
        /// </summary>
        public string Product
        {
            get 
            {
                object[] a = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                if(a.Length == 0)
                    return "";
                return ((AssemblyProductAttribute)a[0]).Product;
            }
        }
        /// <summary>
        /// Copyright of application. Read-only and generated from what is provided in the Assembly.
        /// </summary>
        public string Copyright
        {
            get 
            {
                object[] a = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                if(a.Length == 0)
                    return "";
                return ((AssemblyCopyrightAttribute)a[0]).Copyright;
            }
        }
        /// <summary>
        /// Company of application. Read-only and generated from what is provided in the Assembly.
        /// </summary>
        public string Company
        {
            get 
            {
                object[] a = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                if(a.Length == 0)
                    return "";
                return ((AssemblyCompanyAttribute)a[0]).Company;
            }
        }
        /// <summary>
        /// Software version of application. Read-only and generated from what is provided in the Assembly.
        /// </summary>
        public string SoftwareVersion
        {
            get 
            {
                object[] a = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(ProductVersionAttribute), false);
                if(a.Length == 0)
                    return "";
                return ((ProductVersionAttribute)a[0]).Version;
            }
        }
        /// <summary>
        /// ReleaseDate of application. Read-only and generated from what is provided in the Assembly.
        /// </summary>
        public string ReleaseDate
        {
            get
            {
                object[] a = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(ProductReleaseDateAttribute), false);
                // With no release-date attribute, a fixed date text is returned rather than an
                // empty string.
                if(a.Length == 0)
                    return "Jan 1, 2013";
                return ((ProductReleaseDateAttribute)a[0]).DateAsText;
            }
        }

        /// <summary>
        /// Unique application ID. Read-only and generated from what is provided in the Assembly.
        /// </summary>
        public string AppId
        {
            get 
            {
                object[] a = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(GuidAttribute), false);
                if(a.Length == 0)
                    return "";
                return ((GuidAttribute)a[0]).Value;
            }
        }

        /// <summary>
        /// Standard constructor. Initialize all members to default values.
        /// </summary>
        public Configuration()
        {
            // Defaults come first so that LoadConfig only overrides what the file contains, and a
            // missing file leaves these values in place.
            SetDefaults();
        }

        /// <summary>
        /// Set all members to default values.
        /// </summary>
        private void SetDefaults()
        {
            // Replaces the whole ConnSettings object, so any field not set here takes the
            // ConnectionSettings constructor's value. StoredDeviceAddresses is not touched.
            ConnSettings = new ConnectionSettings();
            ConnSettings.SerialPortName = DefaultComPort;
            ConnSettings.RtuNumber = DefaultRTU;
        }
   
        /// <summary>
        /// Load configuration from the configuration file INTO the class members. 
        /// Remember how we did this when we serialized private members of an object
        /// to public members of another.
        /// </summary>
        /// <remarks>Notice we assume root element is Configuration.</remarks>
        public void LoadConfig()
        {
            //AppLogFolder
            string sCmnAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string sConfigFilePath = string.Format("{0}\\{1}\\{2}", sCmnAppData, AppFolder, ConfigFileName);

            // A missing file is not an error. The current values are kept.
            if(!System.IO.File.Exists(sConfigFilePath)) {
                return;
            }
            
            TextReader reader = null;
            try {
                reader = new StreamReader(new FileStream(sConfigFilePath, FileMode.Open, FileAccess.Read));
                XElement xelConfiguration = XElement.Load(reader);

                StoredDeviceAddresses = Xml.GetListValue<string>(xelConfiguration, "StoredDeviceAddresses");

                // Top-level ComPortName and RTU are read first. SaveConfig never writes them.
                // Values inside ConnSettings are read afterwards, so they take precedence when
                // present.
                if(xelConfiguration.Elements("ComPortName").Count() > 0) {
                    ConnSettings.SerialPortName = xelConfiguration.Elements("ComPortName").FirstOrDefault().Value; 
                }
                if(xelConfiguration.Elements("RTU").Count() > 0) {
                    // int.Parse throws on non-numeric text. The catch below then resets every
                    // connection setting to its default.
                    ConnSettings.RtuNumber = int.Parse(xelConfiguration.Elements("RTU").FirstOrDefault().Value);
                }
                // The range check applies to the RTU value read so far, for example 0 or 255
                // becomes 1.
                if(ConnSettings.RtuNumber < 1  ||  ConnSettings.RtuNumber > 254)
                    ConnSettings.RtuNumber = DefaultRTU;

                XElement xelConnSettings =  xelConfiguration.Elements("ConnSettings").FirstOrDefault();
                if(xelConnSettings != null) {
                    // Each call passes the current value as the fallback, so an element missing
                    // from the file keeps the value set above.
                    ConnSettings.IsModbusTcpClient      = Xml.GetNumberValue<bool>(xelConnSettings, "IsModbusTcpClient", ConnSettings.IsModbusTcpClient);
                    ConnSettings.IPAddress              = Xml.GetStringValue(xelConnSettings, "IPAddress", ConnSettings.IPAddress);
                    ConnSettings.TcpPort                = Xml.GetNumberValue<int>(xelConnSettings, "TcpPort", ConnSettings.TcpPort);
                    ConnSettings.ConnectionTimeout      = Xml.GetNumberValue<int>(xelConnSettings, "ConnectionTimeout", ConnSettings.ConnectionTimeout);
                    ConnSettings.ReadTimeout            = Xml.GetNumberValue<int>(xelConnSettings, "ReadTimeout", ConnSettings.ReadTimeout);
                    ConnSettings.WriteTimeout           = Xml.GetNumberValue<int>(xelConnSettings, "WriteTimeout", ConnSettings.WriteTimeout);
                    ConnSettings.RtuNumber              = Xml.GetNumberValue<int>(xelConnSettings, "RtuNumber", ConnSettings.RtuNumber);
                    ConnSettings.SerialPortName         = Xml.GetStringValue(xelConnSettings, "SerialPortName", ConnSettings.SerialPortName);
                    ConnSettings.SerialBaudRate         = Xml.GetNumberValue<int>(xelConnSettings, "SerialBaudRate", ConnSettings.SerialBaudRate);
                    ConnSettings.SerialDataBits         = Xml.GetNumberValue<int>(xelConnSettings, "SerialDataBits", ConnSettings.SerialDataBits);
                    // The enums are read back from the names that SaveConfig writes with the
                    // enum's ToString.
                    ConnSettings.SerialParity           = Xml.GetEnumValue<Parity>(xelConnSettings, "SerialParity", ConnSettings.SerialParity);
                    ConnSettings.SerialStopBits         = Xml.GetEnumValue<StopBits>(xelConnSettings, "SerialStopBits", ConnSettings.SerialStopBits);
                    ConnSettings.SerialHandshakeMode    = Xml.GetEnumValue<Handshake>(xelConnSettings, "SerialHandshakeMode", ConnSettings.SerialHandshakeMode);
                    ConnSettings.ModbusProtocol = Xml.GetNumberValue<int>(xelConnSettings, "ModbusProtocol", ConnSettings.ModbusProtocol);
                   
                }
            } catch(Exception) {
             // Any failure discards every connection value already read from the file.
             // StoredDeviceAddresses keeps whatever was assigned before the failure.
             SetDefaults();                        
            } finally {
                // Closing the StreamReader also closes the FileStream it wraps.
                if(reader != null)
                    reader.Close();
                reader = null;
            }
        }

        /// <summary>
        /// Save current configuration TO a configuration file. 
        /// </summary>
        public void SaveConfig()
        {
            // Every exception is swallowed, so a failed save is silent and the caller cannot
            // detect it.
            TextWriter writer = null;
            try {
                //Create or open configuration file.
                //AppLogFolder
                string sCmnAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

                //look to see if the directory we need exists. If not, create it.
                string sConfigDir = string.Format("{0}\\{1}", sCmnAppData, AppFolder);
                if(!System.IO.Directory.Exists(sConfigDir))
                    System.IO.Directory.CreateDirectory(sConfigDir);

                string sConfigFilePath = string.Format("{0}\\{1}", sConfigDir, ConfigFileName);
                // FileMode.Create truncates an existing file here, before the XML is built. A
                // failure after this point leaves the file empty or partial.
                writer = new StreamWriter(new FileStream(sConfigFilePath, FileMode.Create, FileAccess.Write));

                //Create the XML document in memory
                XDocument xdoc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
                                              new XComment("WRTU Client Configuration File"));

                //Root element
                XElement xelConfiguration = new XElement("Configuration");

                //File version info
                XElement xelVersion = new XElement("Version");
                // LoadConfig does not read this version element.
                xelVersion.Add("1.0");

                // Guarantees that the StoredDeviceAddresses element is always written, even when
                // the list is empty.
                if(StoredDeviceAddresses == null)
                    StoredDeviceAddresses = new List<string>();
                XElement xelStoredDeviceAddresses = Xml.ListToXml<string>(StoredDeviceAddresses, "StoredDeviceAddresses");

                XElement xelConnSettings = new XElement("ConnSettings");
                // Element names must match the ones LoadConfig reads, or the value silently falls
                // back to its current setting on the next load.
                xelConnSettings.Add(new XElement("IsModbusTcpClient", ConnSettings.IsModbusTcpClient));
                xelConnSettings.Add(new XElement("IPAddress", ConnSettings.IPAddress));
                xelConnSettings.Add(new XElement("TcpPort", ConnSettings.TcpPort));
                xelConnSettings.Add(new XElement("ConnectionTimeout", ConnSettings.ConnectionTimeout));
                xelConnSettings.Add(new XElement("ReadTimeout", ConnSettings.ReadTimeout));
                xelConnSettings.Add(new XElement("WriteTimeout", ConnSettings.WriteTimeout));
                xelConnSettings.Add(new XElement("RtuNumber", ConnSettings.RtuNumber));
                xelConnSettings.Add(new XElement("SerialPortName", ConnSettings.SerialPortName));
                xelConnSettings.Add(new XElement("SerialBaudRate", ConnSettings.SerialBaudRate));
                xelConnSettings.Add(new XElement("SerialDataBits", ConnSettings.SerialDataBits));
                xelConnSettings.Add(new XElement("SerialParity", ConnSettings.SerialParity));
                xelConnSettings.Add(new XElement("SerialStopBits", ConnSettings.SerialStopBits));
                xelConnSettings.Add(new XElement("SerialHandshakeMode", ConnSettings.SerialHandshakeMode));
                xelConnSettings.Add(new XElement("ModbusProtocol", ConnSettings.ModbusProtocol));

                xelConfiguration.Add(xelVersion);
                xelConfiguration.Add(xelStoredDeviceAddresses);
                xelConfiguration.Add(xelConnSettings);

                xdoc.Add(xelConfiguration);
                // XDocument.ToString does not include the XML declaration, so the file starts with
                // the comment.
                writer.Write(xdoc.ToString());
                // The finally block closes the writer again. A second Close on a StreamWriter has
                // no effect.
                writer.Close();
            } catch {
        
            } finally {
                if(writer != null)
                    writer.Close();
                writer = null;
            }
        }

        /// <summary>
        /// Adds the IP Address to a list of known network devices.
        /// </summary>
        /// <param name="ipAddr"></param>
        public void AddIPAddressToList(string ipAddr)
        {
            if(StoredDeviceAddresses == null)
                StoredDeviceAddresses = new List<string>();
            // Duplicates are skipped using an exact, case-sensitive string match. The list is only
            // persisted by SaveConfig.
            if(StoredDeviceAddresses.Contains(ipAddr))
                    return;
            StoredDeviceAddresses.Add(ipAddr);                
        }
    }
}

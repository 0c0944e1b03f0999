/*
 * Holds the client's display options, filter choices, FIR filter definitions, stored device
 * addresses and connection parameters, and persists them as one XML file in the all-users
 * application data folder. SetDefaults fills most of these values and creates the lists and
 * ConnSettings that Load and Save work on, so it should run before either. Load overwrites only
 * the settings whose elements are present in the file. On any parse or I/O error, Load falls back
 * to SetDefaults wholesale. Save rebuilds the whole document from the current values and swallows
 * any error.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Xml;
using System.Xml.Linq;
using System.Linq;
using GalroRa.ElsaviaComDevice.Helpers;
using GalroRa.ElsaviaComSignalProcessing;

namespace GalroRa.ElsaviaComClient.Configuration
{
    using System.IO;
    using GalroRa.ElsaviaComClient.Helpers;
    using GalroRa.ElsaviaComDevice.Constants;
    using GalroRa.WinMLib;

    public class ElsaviaComClientConfig
    {
        private AssemblyInfo _AssemblyInfo = null;
        /// <summary>
        /// Fallback axis, sample time and sample count; none of these three is loaded from or saved
        /// to the config file.
        /// </summary>
        public static readonly Axis DefaultAxis = Axis.A123_S1;
        public static readonly int DefaultSamplesTime = 1000;
        public static readonly int DefaultSamplesNumber = 512;

        /// <summary>
        /// Load and Save both join this name and AppFolder onto CommonApplicationData, so changing
        /// either moves the file for both methods.
        /// </summary>
        public static readonly string ConfigFileName = "Config.xml";

        public static readonly string AppFolder = "ElsaviaClient";

        #region Загружаемые и сохраняемые настрйки

        #region Основные настройки

        /// <summary>
        /// Assigned a fresh instance by SetDefaults; Load writes into its members and Save reads
        /// them back out.
        /// </summary>
        public ConnectionSettings ConnSettings;

        public ElsaviaComClientConfig(System.Reflection.Assembly a)
        {
            _AssemblyInfo = new AssemblyInfo(a);
        }

        public string ProductVersion => this._AssemblyInfo.ProductVersion;

        public string ProductName => this._AssemblyInfo.ProductName;

        public string ProductReleaseDate => this._AssemblyInfo.ProductReleaseDate;

        public string Title => this._AssemblyInfo.Title;

        public string Description => this._AssemblyInfo.Description;

        public string Copyright => this._AssemblyInfo.Copyright;

        public string CompanyName => this._AssemblyInfo.CompanyName;

        public Units Units { get; set; }

        public bool HideDisplacementViewes { get; set; }

        public bool LogToFile { get; set; }

        public string LogFilePath { get; set; }

        public bool ShowGValueRawData { get; set; }

        public bool ShowFilteredRawCharts { get; set; }

        public double HighPassFrequency { get; set; }

        public double LowPassFrequency { get; set; }

        /// <summary>
        /// Bit mask of visible axes, parsed from the file as a plain decimal byte, so stored values
        /// range from 0 to 255.
        /// </summary>
        public byte ShowAxises { get; set; }
        /// <summary>
        /// Filled by Load from FIRFilterInfo elements and searched by Name in GetFilterByName and
        /// GetFilterSamplesByName.
        /// </summary>
        public List<FirFilterInfo> FirFilters { get; set; }

        #endregion

        #endregion

        #region Методы загрузки и сохранения

        /// <summary>
        /// Reads the config file if it exists; if it does not, returns at once and leaves the
        /// current values untouched. Each element is applied only when present, so a file holding
        /// just Units changes only Units.
        /// </summary>
        public void Load()
        {
            string configFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            var configPath = String.Format(@"{0}\{1}\{2}", configFolder, AppFolder, ConfigFileName);

            if (!File.Exists(configPath)) return;

            TextReader reader = null;
            try
            {
                reader = new StreamReader(new FileStream(configPath, FileMode.Open, FileAccess.Read));
                XElement xml = XElement.Load(reader);
                var xHighPassFrequency = xml.Elements("HighPassFrequency").FirstOrDefault();
                // Invariant culture matches how XElement writes doubles in Save, so 1.5
                // round-trips as "1.5" even where the local decimal separator is a comma.
                if (xHighPassFrequency != null) this.HighPassFrequency = Double.Parse(xHighPassFrequency.Value, CultureInfo.InvariantCulture);
                var xLowPassFrequency = xml.Elements("LowPassFrequency").FirstOrDefault();
                if (xLowPassFrequency != null) this.LowPassFrequency = Double.Parse(xLowPassFrequency.Value, CultureInfo.InvariantCulture);
                var xShowAxises = xml.Elements("ShowAxises").FirstOrDefault();
                if (xShowAxises != null) this.ShowAxises = Byte.Parse(xShowAxises.Value);
                var xUnits = xml.Elements("Units").FirstOrDefault();
                // Enum.Parse expects the enum name, which is how Save writes it; an unknown name
                // throws and control goes to the catch, which resets everything to defaults.
                if (xUnits != null) this.Units = (Units)Enum.Parse(typeof(Units), xUnits.Value);
                var xHideDisplacementViewes = xml.Elements("HideDisplacementViewes").FirstOrDefault();
                if (xHideDisplacementViewes != null) this.HideDisplacementViewes = Boolean.Parse(xHideDisplacementViewes.Value);
                var xShowGValueRawData = xml.Elements("ShowGValueRawData").FirstOrDefault();
                if (xShowGValueRawData != null) this.ShowGValueRawData = Boolean.Parse(xShowGValueRawData.Value);
                var xShowFilteredRawCharts = xml.Elements("ShowFilteredRawCharts").FirstOrDefault();
                if (xShowFilteredRawCharts != null) this.ShowFilteredRawCharts = Boolean.Parse(xShowFilteredRawCharts.Value);
                
                var xLogToFile = xml.Elements("LogToFile").FirstOrDefault();
                if (xLogToFile != null)
                    this.LogToFile = Boolean.Parse(xLogToFile.Value);

                var xLogFilePath = xml.Elements("LogFilePath").FirstOrDefault();
                if (xLogFilePath != null)
                    this.LogFilePath = xLogFilePath.Value;

                // Parsed filters are appended to the existing list, so a second Load on the same
                // instance without SetDefaults in between adds every filter again.
                if (FirFilters == null)
                    FirFilters = new List<FirFilterInfo>();

                if (xml.Elements("FIRFilters").FirstOrDefault() != null)
                {
                    // Descendants matches FIRFilterInfo elements at any depth below every
                    // FIRFilters element, not just its direct children.
                    var firFilters = from s in xml.Elements("FIRFilters").Descendants("FIRFilterInfo") select s;
                    foreach (var f in firFilters)
                    {
                        var firFilter = new FirFilterInfo();
                        firFilter.LoadFromXml(f);
                        FirFilters.Add(firFilter);
                    }
                }

                // Filter flags and names sit in a FilteringSettings child element rather than at
                // the root; when that element is absent, these fields keep their current values.
                var xmlFilters = xml.Elements("FilteringSettings").FirstOrDefault();

                if (xmlFilters != null)
                {
                    this.EnableLowPassFilter = xmlFilters.GetNumberValue<bool>("EnableLowPassFilter", this.EnableLowPassFilter);
                    this.EnableHighPassFilter = xmlFilters.GetNumberValue<bool>("EnableHighPassFilter", this.EnableHighPassFilter);
                    this.EnableDecimation = xmlFilters.GetNumberValue<bool>("EnableDecimation", this.EnableDecimation);
                    this.LowPassFilterName = xmlFilters.GetStringValue("LowPassFilterName", this.LowPassFilterName);
                    this.HighPassFilterName = xmlFilters.GetStringValue("HighPassFilterName", this.HighPassFilterName);
                    this.DecimationSamples = xmlFilters.GetNumberValue<int>("DecimationSamples", this.DecimationSamples);
                    this.EnableWindowFunction = xmlFilters.GetNumberValue<bool>("EnableWindowFunction", this.EnableWindowFunction);
                    this.WindowFunctionName = xmlFilters.GetStringValue("WindowFunctionName", this.WindowFunctionName);

                }

               
                // Unlike the other settings, this assignment runs whether or not the element
                // exists, replacing the list with whatever the helper returns.
                this.StoredDeviceAddresses = xml.GetListValue<string>("StoredDeviceAddresses");
                // Parameters for both the Modbus TCP and the serial transport live together in one
                // ConnSettings element, so the file keeps the settings for both modes.
                var xmlConnSettings = xml.Elements("ConnSettings").FirstOrDefault();
                if (xmlConnSettings != null)
                {
                    this.ConnSettings.IsModbusTcpClient = xmlConnSettings.GetNumberValue<bool>("IsModbusTcpClient", this.ConnSettings.IsModbusTcpClient);
                    this.ConnSettings.IPAddress = xmlConnSettings.GetStringValue("IPAddress", this.ConnSettings.IPAddress);
                    this.ConnSettings.TcpPort = xmlConnSettings.GetNumberValue<int>("TcpPort", this.ConnSettings.TcpPort);
                    this.ConnSettings.ConnectionTimeout = xmlConnSettings.GetNumberValue<int>("ConnectionTimeout", this.ConnSettings.ConnectionTimeout);
                    this.ConnSettings.ReadTimeout = xmlConnSettings.GetNumberValue<int>("ReadTimeout", this.ConnSettings.ReadTimeout);
                    this.ConnSettings.WriteTimeout = xmlConnSettings.GetNumberValue<int>("WriteTimeout", this.ConnSettings.WriteTimeout);
                    this.ConnSettings.RtuNumber = xmlConnSettings.GetNumberValue<int>("RtuNumber", this.ConnSettings.RtuNumber);
                    this.ConnSettings.SerialPortName = xmlConnSettings.GetStringValue("SerialPortName", this.ConnSettings.SerialPortName);
                    this.ConnSettings.SerialBaudRate = xmlConnSettings.GetNumberValue<int>("SerialBaudRate", this.ConnSettings.SerialBaudRate);
                    this.ConnSettings.SerialDataBits = xmlConnSettings.GetNumberValue<int>("SerialDataBits", this.ConnSettings.SerialDataBits);
                    this.ConnSettings.SerialParity = xmlConnSettings.GetEnumValue<Parity>("SerialParity", this.ConnSettings.SerialParity);
                    this.ConnSettings.SerialStopBits = xmlConnSettings.GetEnumValue<StopBits>("SerialStopBits", this.ConnSettings.SerialStopBits);
                    this.ConnSettings.SerialHandshakeMode = xmlConnSettings.GetEnumValue<Handshake>("SerialHandshakeMode", this.ConnSettings.SerialHandshakeMode);
                    this.ConnSettings.ModbusProtocol = xmlConnSettings.GetNumberValue<int>("ModbusProtocol", this.ConnSettings.ModbusProtocol);
                    this.ConnSettings.InterPacketDelay = xmlConnSettings.GetNumberValue<int>("InterPacketDelay", this.ConnSettings.InterPacketDelay);
                    this.ConnSettings.InterCharacterDelay = xmlConnSettings.GetNumberValue<int>("InterCharacterDelay", this.ConnSettings.InterCharacterDelay);
                }


            }
            catch
            {
                // Any failure, such as malformed XML, a bad number or an unknown enum name, also
                // discards values already applied from this file and restores the defaults.
                SetDefaults();
            }
            finally
            {
                // Closing the reader also closes the FileStream it wraps, releasing the file
                // before any later Save.
                if (reader != null)
                    reader.Close();

                reader = null;
            }


        }

        /// <summary>
        /// Writes the current settings to the same path Load reads, creating the ElsaviaClient
        /// folder first if needed. FileMode.Create truncates any earlier file, so the result is a
        /// full snapshot rather than a merge.
        /// </summary>
        public void Save()
        {
            TextWriter writer = null;
            try
            {
                string configFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                var appFolder = String.Format(@"{0}\{1}", configFolder, AppFolder);

                if (!Directory.Exists(appFolder))
                    Directory.CreateDirectory(appFolder);

                writer = new StreamWriter(new FileStream(String.Format(@"{0}\{1}", appFolder, ConfigFileName), FileMode.Create, FileAccess.Write));
                var xdoc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
                    new XComment("ELSAVIA Client Configuration File"));

                XElement root = new XElement("Configuration");

                // Load does not read the Version element back.
                var xVersion = new XElement("Version", "2.0");
                var xHighPassFrequency = new XElement("HighPassFrequency", this.HighPassFrequency);
                var xLowPassFrequency = new XElement("LowPassFrequency", this.LowPassFrequency);
                var xShowAxises = new XElement("ShowAxises", this.ShowAxises);
                var xUnits = new XElement("Units", this.Units);
                var xHideDisplacementViewes = new XElement("HideDisplacementViewes", this.HideDisplacementViewes);
                var xShowGValueRawData = new XElement("ShowGValueRawData", this.ShowGValueRawData);
                var xShowFilteredRawCharts = new XElement("ShowFilteredRawCharts", this.ShowFilteredRawCharts);
                var xLogToFile = new XElement("LogToFile", this.LogToFile);
                var xLogFilePath = new XElement("LogFilePath", this.LogFilePath);
                var xFirFilters = new XElement("FIRFilters");
                // FirFilters must already be assigned, as SetDefaults does, because this loop
                // enumerates it.
                foreach (var f in FirFilters)
                {
                    var f1 = f.SaveToXml();
                    xFirFilters.Add(f1);
                }

                var xStoredDeviceAddresses = Xml.ListToXml(StoredDeviceAddresses, "StoredDeviceAddresses");
                
                var xmlConnSettings = new XElement("ConnSettings");
                xmlConnSettings.Add(new XElement("IsModbusTcpClient", this.ConnSettings.IsModbusTcpClient));
                xmlConnSettings.Add(new XElement("IPAddress", this.ConnSettings.IPAddress));
                xmlConnSettings.Add(new XElement("TcpPort", this.ConnSettings.TcpPort));
                xmlConnSettings.Add(new XElement("ConnectionTimeout", this.ConnSettings.ConnectionTimeout));
                xmlConnSettings.Add(new XElement("ReadTimeout", this.ConnSettings.ReadTimeout));
                xmlConnSettings.Add(new XElement("WriteTimeout", this.ConnSettings.WriteTimeout));
                xmlConnSettings.Add(new XElement("InterPacketDelay", this.ConnSettings.InterPacketDelay));
                xmlConnSettings.Add(new XElement("InterCharacterDelay", this.ConnSettings.InterCharacterDelay));
                xmlConnSettings.Add(new XElement("RtuNumber", this.ConnSettings.RtuNumber));
                xmlConnSettings.Add(new XElement("SerialPortName", this.ConnSettings.SerialPortName));
                xmlConnSettings.Add(new XElement("SerialBaudRate", this.ConnSettings.SerialBaudRate));
                xmlConnSettings.Add(new XElement("SerialDataBits", this.ConnSettings.SerialDataBits));
                xmlConnSettings.Add(new XElement("SerialParity", this.ConnSettings.SerialParity));
                xmlConnSettings.Add(new XElement("SerialStopBits", this.ConnSettings.SerialStopBits));
                xmlConnSettings.Add(new XElement("SerialHandshakeMode", this.ConnSettings.SerialHandshakeMode));
                xmlConnSettings.Add(new XElement("ModbusProtocol", this.ConnSettings.ModbusProtocol));

                var xFilteringSettings = new XElement("FilteringSettings");

                xFilteringSettings.Add(new XElement("EnableLowPassFilter", this.EnableLowPassFilter));
                xFilteringSettings.Add(new XElement("EnableHighPassFilter", this.EnableHighPassFilter));
                xFilteringSettings.Add(new XElement("EnableDecimation", this.EnableDecimation));
                xFilteringSettings.Add(new XElement("LowPassFilterName", this.LowPassFilterName));
                xFilteringSettings.Add(new XElement("HighPassFilterName", this.HighPassFilterName));
                xFilteringSettings.Add(new XElement("DecimationSamples", this.DecimationSamples));
                xFilteringSettings.Add(new XElement("EnableWindowFunction", this.EnableWindowFunction));
                xFilteringSettings.Add(new XElement("WindowFunctionName", this.WindowFunctionName));
                
                // Elements are added in a different order from the one Load reads them in; this
                // does not matter, because Load finds each element by name.
                root.Add(xVersion);
                root.Add(xUnits);
                root.Add(xHideDisplacementViewes);
                root.Add(xShowGValueRawData);
                root.Add(xShowFilteredRawCharts);
                root.Add(xLowPassFrequency);
                root.Add(xShowAxises);
                root.Add(xHighPassFrequency);
                root.Add(xLogToFile);
                root.Add(xLogFilePath);
                root.Add(xFilteringSettings);
                root.Add(xFirFilters);
                root.Add(xmlConnSettings);
                root.Add(xStoredDeviceAddresses);
                
                xdoc.Add(root);
                // XDocument.ToString omits the XML declaration, so the written text starts with
                // the comment.
                writer.Write(xdoc.ToString());
                writer.Close();

            }
            catch
            {

            }
            finally
            {
                // Releases the file handle when an exception skipped the Close call inside the
                // try.
                if (writer != null)
                    writer.Close();

                writer = null;
            }


        }
        #endregion

        /// <summary>
        /// Resets the settings to fixed values and replaces the lists and ConnSettings with fresh,
        /// empty instances. Units, ShowGValueRawData and ShowFilteredRawCharts are not touched and
        /// keep their current values.
        /// </summary>
        public void SetDefaults()
        {
            this.ShowAxises = 7; // X|Y|Z flags as Axis_OnSelectedValueChanged sets them
            this.LowPassFrequency = 1500;
            this.HighPassFrequency = 1.5;
            this.HideDisplacementViewes = true;
            this.LogToFile = false;
            // The log folder sits in per-user ApplicationData, whereas the config file sits in the
            // shared CommonApplicationData.
            this.LogFilePath = String.Format(@"{0}\VtbComClient", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
            this.FirFilters = new List<FirFilterInfo>();
            this.ConnSettings = new ConnectionSettings();
            this.StoredDeviceAddresses = new List<string>();
            EnableLowPassFilter = false;
            EnableHighPassFilter = false;
            EnableDecimation = false;
            LowPassFilterName = null;
            HighPassFilterName = null;
            // 512 matches DefaultSamplesNumber.
            DecimationSamples = 512;
            EnableWindowFunction = false;
            WindowFunctionName = "Hanning";
        }
        /// <summary>
        /// Kept free of duplicates by AddIPAddressToList, and written by Save through
        /// Xml.ListToXml.
        /// </summary>
        public List<string> StoredDeviceAddresses;
        
        public bool EnableLowPassFilter;

        public bool EnableHighPassFilter;

        public bool EnableDecimation;

        public string LowPassFilterName;

        public string HighPassFilterName;

        public int DecimationSamples;

        public bool EnableWindowFunction;

        public string WindowFunctionName;

        /// <summary>
        /// Only the exact, case-sensitive name "Hamming" selects the Hamming window; null,
        /// "hamming" or any other text yields Hanning, which matches the "Hanning" default.
        /// </summary>
        public WindowFuncions WindowFunction
        {
            get
            {
                if (WindowFunctionName == "Hamming")
                    return WindowFuncions.HammingWindow;
                else
                    return WindowFuncions.HanningWindow;
            }
        }

        public void AddIPAddressToList(string ipAddr)
        {
            if (StoredDeviceAddresses.Contains(ipAddr)) return;

            StoredDeviceAddresses.Add(ipAddr);
            
        }
        /// <summary>
        /// Returns the coefficient count of the first filter whose Name equals name, e.g. 64 for a
        /// filter with 64 coefficients, or 0 when no filter matches. It also returns 0 whenever
        /// LowPassFilterName is null, whatever name is asked for.
        /// </summary>
        public int GetFilterSamplesByName(string name)
        {
            if (LowPassFilterName == null) return 0;
            var f = this.FirFilters.Where(o => o.Name == name).FirstOrDefault();

            if (f == null) return 0;

            return f.Coefficients.Count();
        }

        /// <summary>
        /// Returns the first filter whose Name matches exactly, or null if none does.
        /// </summary>
        public FirFilterInfo GetFilterByName(string name)
        { 
            var f = this.FirFilters.Where(o => o.Name == name).FirstOrDefault();

            return f;  
        }
    }
}

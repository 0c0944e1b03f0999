/*
 * Stores the known device addresses and the last-used address as XML in a fixed file under the
 * machine-wide application data folder. Load first resets state through SetDefaults and then fills
 * it from the file, so a missing or unreadable file leaves the defaults and a non-null empty list.
 * Save rebuilds the whole document from the current properties and overwrites the file, creating
 * the folder first if needed. IPAddresses is null until SetDefaults or Load has run, so one of
 * them must come before Save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Forms;

namespace ElsaviaComLaunchPad
{
    public class Configuration
    {
        /// <summary>
        /// Fallback for LastUsedIPAddress whenever nothing usable is read from the file.
        /// </summary>
        public static readonly String DefaultIPAddress = "192.168.1.240";
        public static readonly String ConfigFileName = "Config.xml";
        public static readonly String AppFolder = "ElsaviaComLaunchPad";

        /// <summary>
        /// Load appends to the fresh list in file order, so duplicate entries in the file are kept.
        /// </summary>
        public List<String> IPAddresses { get; set; }

        public String LastUsedIPAddress { get; set; }

        //--------------------------------------------------------------------
        // LOAD SAVED CONFIGURATION SETTINGS
        //--------------------------------------------------------------------

        public void Load()
        {
            // Resetting first means an early return on a missing file still leaves usable values,
            // and the list is filled from empty rather than appended to earlier contents.
            SetDefaults();

            string appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // Builds the same folder and file path that Save writes to.
            string filePath = string.Format("{0}\\{1}\\{2}", appDataFolder, AppFolder, ConfigFileName);

            if(!File.Exists(filePath))
                return;

            TextReader pathReader = null;

            try
            {
                pathReader = new StreamReader(new FileStream(filePath, FileMode.Open, FileAccess.Read));

                // Read and parse our xml data from that file
                XElement xmlData = XElement.Load(pathReader);

                // Reads the element Save writes under this same name; if it is absent, the default
                // from SetDefaults stays.
                XElement xmlLastUsedIPAddress = xmlData.Elements("LastUsedIPAddresses").FirstOrDefault();
                if(xmlLastUsedIPAddress != null)
                    LastUsedIPAddress = xmlLastUsedIPAddress.Value;

                // Descendants matches IPAddress elements at any depth under each IPAddressesSet
                // element.
                IEnumerable<XElement> ipaddresses = xmlData.Elements("IPAddressesSet").Descendants("IPAddress");
                foreach(var item in ipaddresses)
                {
                    IPAddresses.Add(item.Value);
                }

            }
            catch
            {
                // On any failure, including malformed XML, values read so far are replaced by
                // defaults, so a corrupt file behaves like a missing one.
                SetDefaults();
                return;
            }
            finally
            {
                // Runs on success and failure alike; closing the reader also closes the FileStream
                // it wraps.
                if(pathReader != null)
                    pathReader.Close();
                pathReader = null;
            }

            return;
        }

        //--------------------------------------------------------------------
        // SAVE CONFIGURATION SETTINGS
        //--------------------------------------------------------------------

        public void Save()
        {
            TextWriter pathWriter = null;

            try
            {
                string appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                string folderPath = string.Format("{0}\\{1}", appDataFolder, AppFolder);

                // First make sure the folder exists
                if(!Directory.Exists(folderPath))
                    Directory.CreateDirectory(folderPath);

                string filePath = string.Format("{0}\\{1}", folderPath, ConfigFileName);
                // FileMode.Create truncates an existing file, so each save replaces the previous
                // configuration completely.
                pathWriter = new StreamWriter(new FileStream(filePath, FileMode.Create, FileAccess.Write));

                // Create our Xml object for the configuration file
                XDocument xmlFile = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new XComment("ELSAVIA LaunchPad Configuration File"));

                XElement xmlCfg = new XElement("Configuration");

                // Written on every save but not read back by Load.
                XElement xmlVer = new XElement("Version");
                xmlVer.Value = "1.0";
                xmlCfg.Add(xmlVer);

                // A null LastUsedIPAddress produces an empty element, which Load would read back
                // as an empty string.
                XElement xmlLastUsedAddr = new XElement("LastUsedIPAddresses", LastUsedIPAddress);
                xmlCfg.Add(xmlLastUsedAddr);

                XElement xmlAddrObj = new XElement("IPAddressesSet");
                foreach(String addr in IPAddresses)
                {
                    XElement addrItem = new XElement("IPAddress");
                    addrItem.Value = addr;
                    xmlAddrObj.Add(addrItem);
                }

                xmlCfg.Add(xmlAddrObj);

                xmlFile.Add(xmlCfg);

                // Write the Xml file out
                pathWriter.Write(xmlFile.ToString());
                // Closing inside the try flushes the text before the finally runs; the second
                // Close in the finally has no further effect.
                pathWriter.Close();
            }
            catch
            {
                // Errors such as a folder that cannot be created are swallowed, so the caller gets
                // no signal that saving failed.
                return;
            }
            finally
            {
                if(pathWriter != null)
                    pathWriter.Close();
                pathWriter = null;
            }
        }

        /// <summary>
        /// Assigns a new list instead of clearing the old one, so any reference taken earlier keeps
        /// its contents.
        /// </summary>
        public void SetDefaults()
        {
            LastUsedIPAddress = DefaultIPAddress;
            IPAddresses = new List<string>();
        }
    }
}

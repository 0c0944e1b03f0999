using System;
using System.IO;
using System.Linq;

namespace ElsaviaComConfigurator
{
    public class Config
    {
        /// <summary>
        /// These names are joined onto CommonApplicationData with backslashes by LoadConfig and
        /// SaveConfig, so they must hold no path separators of their own.
        /// </summary>
        public static readonly string ConfigFileName = "Config.dat";
        public static readonly string AppFolder = "ElsaviaComConfigurator";
        public static readonly string UsbDriveLabel = "VTBCOM_CFG";
        public static readonly string DnsConfigFileName = "resolv.conf";
        public static readonly string NetworkConfigFileName = "interfaces";

        /// <summary>
        /// Gets the application's title from the assembly's Title attribute.
        /// </summary>
        public string Title
        {
            get
            {
                // Get all Title attributes on this assembly
                object[] Attributes = System.Reflection.Assembly.GetExecutingAssembly().
                    GetCustomAttributes(typeof(System.Reflection.AssemblyTitleAttribute), false);
                // If there is at least one Title attribute
                if (Attributes.Length != 0)
                {
                    // Select the first one
                    System.Reflection.AssemblyTitleAttribute TitleAttribute =
                        (System.Reflection.AssemblyTitleAttribute)Attributes[0];
                    // If it is not an empty string, return it
                    if (TitleAttribute.Title != "") return TitleAttribute.Title;
                }
                // If there was no Title attribute, or if the Title attribute was the empty
                // string, return the .exe name
                return System.IO.Path.GetFileNameWithoutExtension(
                    System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
            }
        }

        
        /// <summary>
        /// Gets the application's description from the assembly's Description attribute.
        /// If Description attribute not present, returns the empty string.
        /// </summary>
        public string Description
        {
            // Only the first attribute is read, and inherited ones are ignored. A Description that
            // is present but empty is returned as is, whereas Title falls back to the file name in
            // that case.
            get
            {
                // Get all Description attributes on this assembly
                object[] Attributes = System.Reflection.Assembly.GetExecutingAssembly().
                    GetCustomAttributes(typeof(System.Reflection.AssemblyDescriptionAttribute), false);
                // If there aren't any Description attributes, return an empty string
                if (Attributes.Length == 0) return "";
                // If there is a Description attribute, return its value
                return ((System.Reflection.AssemblyDescriptionAttribute)Attributes[0]).
                    Description;
            }
        }

        
        /// <summary>
        /// Gets the application's product name from the assembly's Product attribute.
        /// If Product attribute not present, returns the empty string.
        /// </summary>
        public string Product
        {
            get
            {
                // Get all Product attributes on this assembly
                object[] Attributes = System.Reflection.Assembly.GetExecutingAssembly().
                    GetCustomAttributes(typeof(System.Reflection.AssemblyProductAttribute), false);
                // If there aren't any Product attributes, return an empty string
                if (Attributes.Length == 0) return "";
                // If there is a Product attribute, return its value
                return ((System.Reflection.AssemblyProductAttribute)Attributes[0]).
                    Product;
            }
        }

        
        /// <summary>
        /// Gets the application's copyright from the assembly's Copyright attribute.
        /// If Copyright attribute not present, returns the empty string.
        /// </summary>
        public string Copyright
        {
            get
            {
                // Get all Copyright attributes on this assembly
                object[] Attributes = System.Reflection.Assembly.GetExecutingAssembly().
                    GetCustomAttributes(typeof(System.Reflection.AssemblyCopyrightAttribute), false);
                // If there aren't any Copyright attributes, return an empty string
                if (Attributes.Length == 0) return "";
                // If there is a Copyright attribute, return its value
                return ((System.Reflection.AssemblyCopyrightAttribute)Attributes[0]).
                    Copyright;
            }
        }

        
        /// <summary>
        /// Gets the application's company name from the assembly's Company attribute.
        /// If Company attribute not present, returns empty string.
        /// </summary>
        public string Company
        {
            get
            {
                // Get all Company attributes on this assembly
                object[] Attributes = System.Reflection.Assembly.GetExecutingAssembly().
                    GetCustomAttributes(typeof(System.Reflection.AssemblyCompanyAttribute),
                    false);
                // If there aren't any Company attributes, return an empty string
                if (Attributes.Length == 0)
                    return "";
                // If there is a Company attribute, return its value
                return ((System.Reflection.AssemblyCompanyAttribute)Attributes[0]).Company;
            }
        }

        
        /// <summary>
        /// Gets the application software version from the ProductVersionAttribute.  If 
        /// attribute not present, returns "".
        /// </summary>
        public string SoftwareVersion
        {
            // Like the standard attributes above, a missing attribute yields "" rather than null,
            // so callers can concatenate without checks.
            get
            {
                // Get all ProductVersion attributes on this assembly
                object[] Attributes = System.Reflection.Assembly.GetExecutingAssembly().
                    GetCustomAttributes(typeof(GalroRa.WinMLib.Attributes.ProductVersionAttribute),
                    false);
                // If there aren't any ProductVersion attributes, return an empty string
                if (Attributes.Length == 0)
                    return "";
                // If there is a Version attribute, return its value
                return ((GalroRa.WinMLib.Attributes.ProductVersionAttribute)Attributes[0]).
                    Version;
            }
        }

        
        /// <summary>
        /// Gets the application release date from the ProductReleaseDateAttribute.  If 
        /// attribute not present, returns April 24, 2014.
        /// </summary>
        public string ReleaseDate
        {
            // The fallback is a fixed literal, so it does not follow the build and stays the same
            // until edited here.
            get
            {
                // Get all ProductReleaseDate attributes on this assembly
                object[] Attributes = System.Reflection.Assembly.GetExecutingAssembly().
                    GetCustomAttributes(typeof(GalroRa.WinMLib.Attributes.ProductReleaseDateAttribute),
                    false);
                // If there aren't any ProductReleaseDate attributes, return a default string
                if (Attributes.Length == 0)
                    return "April 24, 2014";
                // If there is a ProductReleaseDate attribute, return its value
                return ((GalroRa.WinMLib.Attributes.ProductReleaseDateAttribute)Attributes[0]).
                    DateAsText;
            }
        }

        
        #region "Constructor"
        
        /// <summary>
        /// Construction only applies defaults and touches no files. Reading or writing happens only
        /// through LoadConfig and SaveConfig.
        /// </summary>
        public Config()
        {
            SetDefaults();
        }

        /// <summary>
        /// Initialize all stored values to their defaults.
        /// </summary>
        private void SetDefaults()
        {
            
        }

        #endregion

        /// <summary>
        /// Checks whether the config file exists on disk.
        /// </summary>
        public void LoadConfig()
        {
            // This path must match the one SaveConfig builds, or the existence check looks in a
            // different place.
            string appData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            File.Exists(string.Format(@"{0}\{1}\{2}", appData, AppFolder, ConfigFileName));
        }

        /// <summary>
        /// Creates the application folder if needed and writes an empty config file to disk.
        /// </summary>
        public void SaveConfig()
        {
            TextWriter writer = null;
            // Any failure here, such as missing write rights on the shared data folder or a locked
            // file, is swallowed. The caller gets no sign of whether the file was written.
            try
            {
                string appData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                // The folder path is rebuilt rather than shared with LoadConfig, so both format
                // strings must change together.
                string appFolderFullPath = string.Format(@"{0}\{1}", appData, AppFolder);
                if (!Directory.Exists(appFolderFullPath))
                {
                    Directory.CreateDirectory(appFolderFullPath);
                }
                // FileMode.Create truncates an existing file. Since nothing is written before
                // closing, the result is always a zero-byte file.
                writer = new StreamWriter(new FileStream(
                    string.Format(@"{0}\{1}", appFolderFullPath, ConfigFileName), FileMode.Create, FileAccess.Write));
                
                writer.Close();
            }
            catch { }
            finally
            {
                // writer stays null if opening the stream threw, so the null check is what
                // prevents a second exception from inside the finally block.
                if (writer != null)
                {
                    writer.Close();
                }
                writer = null;
            }
        }
    }
}

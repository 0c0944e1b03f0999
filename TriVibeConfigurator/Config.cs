/*
 * Holds the application's settings: serial and device options persisted to an XML file, plus four
 * alarm parameter slots and two relay configurations kept in memory. The constructor reads
 * assembly metadata and applies SetDefaults; Load then overlays whatever values the file holds,
 * and Save writes the same subset back. The static helpers answer questions about alarm conditions
 * and units by reading the shared instance Program.Cfg, not the object they are called on. That
 * instance must therefore exist, with its Alarms filled, before they run.
 */
using System;
using System.IO;
using System.Linq;
using GalroRa.WinMLib;
using System.Xml.Linq;
using GalroRa.ElsaviaComSignalProcessing;
using TriVibeConfigurator.Configuration;

namespace TriVibeConfigurator
{
   /// <summary>
   /// Thresholds for one alarm source; a threshold at or beyond its Invalid* sentinel in Config
   /// counts as not set.
   /// </summary>
   public class AlarmParam
   {
      public AlarmSource AlarmSrc;
      /// <summary>
      /// Type 0, as left by SetDefaults, makes IsAlarmConditionValid reject non-temperature
      /// sources; GetLimitUnits shows type 2 with g units and type 1 with ips units.
      /// </summary>
      public int Type;
      public float Low;
      public float High;
      public float HighHigh;
      public float Hysteresis;
   }

   public class Config
   {
      private AssemblyInfo _AssemblyInfo = null;

      /// <summary>
      /// Sentinels for an unset limit: IsAlarmConditionValid treats Low &lt;= -1000000 and High or
      /// HighHigh &gt;= 1000000 as unset, so usable limits lie strictly between them.
      /// </summary>
      public static readonly int InvalidAlarmValueLow = -1000000;
      public static readonly int InvalidAlarmValueHigh = 1000000;
      public static readonly int InvalidAlarmValueHighHigh = 1000000;
      public static readonly string DefaultRemoteAddress = "192.168.1.240";
      public static readonly int DefaultModbusTcpPort = 502;
      public static readonly int DefaultBaudrate = 115200;
      public static readonly System.IO.Ports.Parity DefaultParity = System.IO.Ports.Parity.None;
      public static readonly int DefaultDataBits = 8;
      public static readonly System.IO.Ports.StopBits DefaultStopBits = System.IO.Ports.StopBits.One;

      public static readonly string ConfigFileName = "Config.xml";
      public static readonly string AppFolder = "TriVibeConfigurator";

      public static readonly int TriVibeBoardRtu = 252;
      public static readonly int ElsaviaDBSensorRtu  = 253;

      /// <summary>
      /// Sizes of the Alarms and RelayConfig arrays created by SetDefaults; CopyAlarmInfoTo loops
      /// to AlarmsCount rather than to an array length.
      /// </summary>
      public static readonly int AlarmsCount = 4;
      public static readonly int RelaysCount = 2;

      public static readonly int LoaderTriVibeId = 0x9;
      public static readonly int LoaderElsaviaDbSensorId = 0x2;


      /// <summary>
      /// Fahrenheit and Celsius bounds of the same range: -40 is equal in both scales, and 105 °C *
      /// 9/5 + 32 = 221 °F.
      /// </summary>
      public static readonly float LowTemperatureLimitF = -40;
      public static readonly float LowTemperatureLimitC = -40;
      public static readonly float HighTemperatureLimitF = 221;
      public static readonly float HighTemperatureLimitC = 105;

      /// <summary>
      /// Save and Load cover LastUsedHexFile, TargetDevice, ComPort, ShowOnlyCompitibleComPorts,
      /// UseRTSHandshake, Units and RebootDelay; the other fields keep only what is set in memory.
      /// </summary>
      public Units Units;
      public string ComPort;
      public RelayConfig[] RelayConfig;
      public AlarmParam[] Alarms;
      public int TripDelay;
      public float Level20mA;
      public bool UseAdcOutput;
      public bool ShowOnlyCompitibleComPorts;
      public bool UseRTSHandshake;
      public string LastUsedHexFile;
      public Device TargetDevice;
      public int RebootDelay;


      /// <summary>
      /// Copies the first AlarmsCount slots into the caller's array as new AlarmParam objects, so
      /// edits to the copy leave Alarms unchanged; the target needs at least AlarmsCount elements.
      /// </summary>
      public void CopyAlarmInfoTo(AlarmParam[] alarms)
      {
         for (int y = 0; y < AlarmsCount; y++)
         {
            alarms[y] = new AlarmParam();
            alarms[y].AlarmSrc = Alarms[y].AlarmSrc;
            alarms[y].Type = Alarms[y].Type;
            alarms[y].Low = Alarms[y].Low;
            alarms[y].High = Alarms[y].High;
            alarms[y].HighHigh = Alarms[y].HighHigh;
            alarms[y].Hysteresis = Alarms[y].Hysteresis;
         }
      }

      /// <summary>
      /// Decides whether a condition can fire under the Program.Cfg settings. Example: Axis1 has
      /// Type 2, High = 5 and Low still at -1000000. "Axis1 Acceleration High" passes (type 2
      /// matches, 5 &lt; 1000000). "Axis1 Acceleration Low" fails on the Low sentinel, and every
      /// Axis1 velocity item fails because 1 != 2.
      /// </summary>
      public static bool IsAlarmConditionValid(AlarmConditionItem item)
      {
         // AlarmSource.None is accepted without looking up any settings.
         if (item.AlarmSrc == AlarmSource.None)
            return true;

         AlarmParam param = GetAlarmParamForSrc(item.AlarmSrc);

         // Type 0 marks an unconfigured slot, except for Temperature, which goes on to the type
         // comparison below.
         if (param.Type == 0 && item.AlarmSrc != AlarmSource.Temperature)
            return false;
         if (item.AlarmType != param.Type)
            return false;

         bool valid = true;
         // A limit is valid only once its threshold has moved off its sentinel; NotDefined matches
         // no case and keeps valid true.
         switch (item.AlarmLimit)
         {
            case AlarmLimit.Low:
               if (param.Low <= InvalidAlarmValueLow)
                  valid = false;
               break;
            case AlarmLimit.High:
               if (param.High >= InvalidAlarmValueHigh)
                  valid = false;
               break;
            case AlarmLimit.HighHigh:
               if (param.HighHigh >= InvalidAlarmValueHighHigh)
                  valid = false;
               break;
         }

         return valid;
      }

      /// <summary>
      /// Returns the configured threshold for the chosen limit, or 0 for None or for a limit with
      /// no case such as NotDefined. Unset limits come back as their sentinel, for example -1000000
      /// for Low.
      /// </summary>
      public static float GetLimitValue(AlarmSource alarmSrc, int alarmType, AlarmLimit alarmLimit)
      {
         float value = 0;

         if (alarmSrc == AlarmSource.None)
            return value;

         AlarmParam param = GetAlarmParamForSrc(alarmSrc);

         switch (alarmLimit)
         {
            case AlarmLimit.Low:
               value = param.Low;
               break;
            case AlarmLimit.High:
               value = param.High;
               break;
            case AlarmLimit.HighHigh:
               value = param.HighHigh;
               break;
         }

         return value;
      }

      /// <summary>
      /// Temperature returns °F before any lookup. Other sources get a unit string from their
      /// slot's Type, and any type other than 1 or 2 yields an empty string.
      /// </summary>
      public static string GetLimitUnits(AlarmSource alarmSrc, int alarmType)
      {
         if (alarmSrc == AlarmSource.Temperature)
            return "°F";

         if (alarmSrc == AlarmSource.None)
            return "";

         AlarmParam param = GetAlarmParamForSrc(alarmSrc);

         string units = "";

         if (param.Type == 2)
         {
            units = "g (RMS)";   // (Accel RMS)
         }

         if (param.Type == 1)
         {
            units = "ips (RMS)";   // (Vel RMS)
         }

         return units;
      }

      /// <summary>
      /// Linear search of Program.Cfg.Alarms that returns the first slot whose AlarmSrc matches, or
      /// null when none does. The result is the live slot, so changing it changes the shared
      /// configuration.
      /// </summary>
      public static AlarmParam GetAlarmParamForSrc(AlarmSource alarmSrc)
      {
         for (int y = 0; y < Program.Cfg.Alarms.Length; y++)
         {
            if (Program.Cfg.Alarms[y].AlarmSrc == alarmSrc)
               return Program.Cfg.Alarms[y];
         }

         return null;
      }

      /// <summary>
      /// Metric selects the metric label; any other Units value selects the English one.
      /// </summary>
      public static string GetAccelUnits(Units u)
      {
         if (u == Units.Metric)
            return "mm/ss (rms)";
         else
            return "g (rms)";
      }

      public static string GetVelocityUnits(Units u)
      {
         if (u == Units.Metric)
            return "mm/s (rms)";
         else
            return "ips (rms)";
      }

      public static string GetDisplacementUnits(Units u)
      {
         if (u == Units.Metric)
            return "m";
         else
            return "mils";
      }

      public static string GetTemperatureUnits(Units u)
      {
         if (u == Units.Metric)
            return "°C";
         else
            return "°F";
      }

      /// <summary>
      /// Resets every field and replaces Alarms and RelayConfig with new arrays. Alarm slots get
      /// fixed sources by index (0-2 Axis1-3, 3 Temperature), Type 0 and all thresholds at the
      /// sentinels, so no non-None condition counts as valid until types and thresholds are set.
      /// </summary>
      public void SetDefaults()
      {
         RebootDelay = 2500;
         TargetDevice = Device.TriVibe;
         LastUsedHexFile = "";
         ShowOnlyCompitibleComPorts = false;
         UseRTSHandshake = true;
         Units = Units.English;
         ComPort = "COM1";

         TripDelay = 3;
         Level20mA = 1;
         UseAdcOutput = false;

         Alarms = new AlarmParam[AlarmsCount];
         for (int y = 0; y < AlarmsCount; y++)
         {
            Alarms[y] = new AlarmParam();
            Alarms[y].Low = InvalidAlarmValueLow;
            Alarms[y].High = InvalidAlarmValueHigh;
            Alarms[y].HighHigh = InvalidAlarmValueHighHigh;
            Alarms[y].Hysteresis = InvalidAlarmValueHigh;
            if (y == 0) Alarms[y].AlarmSrc = AlarmSource.Axis1;
            if (y == 1) Alarms[y].AlarmSrc = AlarmSource.Axis2;
            if (y == 2) Alarms[y].AlarmSrc = AlarmSource.Axis3;
            if (y == 3) Alarms[y].AlarmSrc = AlarmSource.Temperature;
         }

         RelayConfig = new RelayConfig[RelaysCount];
         for (int x = 0; x < RelaysCount; x++)
            RelayConfig[x] = new RelayConfig();
      }

      /// <summary>
      /// Only applies defaults; values from the file need a separate Load call afterwards.
      /// </summary>
      public Config(System.Reflection.Assembly a)
      {
         // Get assembly information
         _AssemblyInfo = new AssemblyInfo(a);

         SetDefaults();
      }

      public string ProductVersion
      {
         get
         {
            return _AssemblyInfo.ProductVersion;
         }
      }

      public string ProductName
      {
         get
         {
            return _AssemblyInfo.ProductName;
         }
      }

      public string ProductReleaseDate
      {
         get
         {
            return _AssemblyInfo.ProductReleaseDate;
         }
      }
      public string Title
      {
         get
         {
            return _AssemblyInfo.Title;
         }
      }

      public string Description
      {
         get
         {
            return _AssemblyInfo.Description;
         }
      }

      public string Copyright
      {
         get
         {
            return _AssemblyInfo.Copyright;
         }
      }

      public string CompanyName
      {
         get
         {
            return _AssemblyInfo.CompanyName;
         }
      }

      // read config xml file from common application data folder
      public void Load()
      {
         // The path is <CommonApplicationData>\TriVibeConfigurator\Config.xml, the folder Save
         // creates; a missing file leaves the current values unchanged.
         string currDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
         string fileName = string.Format("{0}\\{1}\\{2}", currDir, AppFolder, ConfigFileName);

         if (!System.IO.File.Exists(fileName))
            return;

         System.IO.TextReader tr = null;

         try
         {
            tr = new System.IO.StreamReader(new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read));
            // Each element is optional and only the first of each name is read; an absent element
            // keeps its current value.
            XElement root = XElement.Load(tr);

            var p = root.Elements("LastUsedHexFile").FirstOrDefault();
            if (p != null)
               LastUsedHexFile = p.Value;

            var p_device = root.Elements("TargetDevice").FirstOrDefault();
            if (p_device != null)
               TargetDevice = (Device) Enum.Parse(typeof(Device), p_device.Value);

            var p_com = root.Elements("COMPort").FirstOrDefault();
            if (p_com != null)
               ComPort = p_com.Value;

            var p_cportonly = root.Elements("ShowOnlyCompitibleComPorts").FirstOrDefault();
            if (p_cportonly != null)
               ShowOnlyCompitibleComPorts = bool.Parse(p_cportonly.Value);

            var p_usertshandshake = root.Elements("UseRTSHandshake").FirstOrDefault();
            if (p_usertshandshake != null)
               UseRTSHandshake = bool.Parse(p_usertshandshake.Value);

            var p_units = root.Elements("Units").FirstOrDefault();
            if (p_units != null)
               Units = (Units)int.Parse(p_units.Value);

            var p_rebootDelay = root.Elements("RebootDelay").FirstOrDefault();
            if (p_rebootDelay != null)
               RebootDelay = int.Parse(p_rebootDelay.Value);
         }
         catch
         {
            // Any read or parse error, such as an unknown device name or a non-boolean flag,
            // resets everything through SetDefaults, also dropping values already read from this
            // file.
            SetDefaults();
         }
         finally
         {
            if (tr != null)
            {
               tr.Close();
            }

            tr = null;
         }
      }

      // write config xml file to common application data folder
      public void Save()
      {
         System.IO.TextWriter tw = null;

         try
         {
            string currDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            string folder = string.Format("{0}\\{1}", currDir, AppFolder);

            if (!System.IO.Directory.Exists(folder))
               System.IO.Directory.CreateDirectory(folder);

            // FileMode.Create replaces any existing file, so the file holds only what this call
            // writes.
            tw = new System.IO.StreamWriter(new System.IO.FileStream(string.Format("{0}\\{1}", folder, ConfigFileName), System.IO.FileMode.Create, System.IO.FileAccess.Write));

            XDocument doc = new XDocument(
                new XDeclaration("1.0", "utf-8", "yes"),
                new XComment("ELSAVIA Client Configuration File")
            );

            XElement contact = new XElement("Configuration");
            // Version is written but Load never reads it back.
            XElement contactVersion = new XElement("Version", "1.0");
            XElement lastHexFile = new XElement("LastUsedHexFile", LastUsedHexFile);
            XElement contactTargetDevice = new XElement("TargetDevice", TargetDevice);

            XElement contactCOMPort = new XElement("COMPort", ComPort);
            XElement contactShowOnlyCompitibleComPorts = new XElement("ShowOnlyCompitibleComPorts", ShowOnlyCompitibleComPorts);
            XElement contactUseRTSHandshake = new XElement("UseRTSHandshake", UseRTSHandshake);
            // Units is stored as its integer value so that Load's int.Parse can restore it.
            XElement contactUnits = new XElement("Units", (int)Units);
            XElement contactRebootDelay = new XElement("RebootDelay", (int)RebootDelay);

            contact.Add(contactVersion);
            contact.Add(contactTargetDevice);
            contact.Add(lastHexFile);

            contact.Add(contactCOMPort);
            contact.Add(contactShowOnlyCompitibleComPorts);
            contact.Add(contactUseRTSHandshake);
            contact.Add(contactUnits);
            contact.Add(contactRebootDelay);

            doc.Add(contact);

            // Any exception, including a failure to create the folder, ends the save without being
            // passed to the caller.
            tw.Write(doc.ToString());
            tw.Close();
         }
         catch
         {
         }
         finally
         {
            if (tw != null)
               tw.Close();

            tw = null;
         }
      }
   }
}

/*
 * Groups a sensor's mode, filter corners, impact alarm, trip delay and alarm list; the constructor
 * gives Mode 1, filters 1.5 and 2000, and no impact alarm.
 */
using System.Collections.Generic;

namespace GalroRa.ElsaviaComDevice.Constants
{
    /// <summary>
    /// Sensor configuration information
    /// </summary>
    public class SensorConfiguration
    {
        public int Mode;
        public double FilterHighpass;
        public double FilterLowpass;
        public ImpactAlarmInfo imAlarmInfo;
        public int TripDelay;
        public List<AlarmCfg> Alarms;
        public SensorConfiguration()
        {
            Mode = 1;
            imAlarmInfo = null;
            // The list starts empty instead of null, so callers can add alarms at once without a
            // null check.
            Alarms = new List<AlarmCfg>();
            FilterHighpass = 1.5;
            FilterLowpass = 2000;
            TripDelay = 0;
        }
    }
}

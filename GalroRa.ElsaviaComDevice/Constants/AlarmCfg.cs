/*
 * Plain holder for one alarm's axis, type, three limit levels and deadband; only Low gets a
 * non-zero default, -100000.
 */
namespace GalroRa.ElsaviaComDevice.Constants
{
    /// <summary>
    /// Alarm configuration information
    /// </summary>
    public class AlarmCfg
    {

        public int Axis;
        public int Type;
        public float Low; // alert
        public float High; // danger
        public float HighHigh;
        public float Deadband;
        public AlarmCfg()
        {
            Low = (float)-1e+005;
        }
    }
}

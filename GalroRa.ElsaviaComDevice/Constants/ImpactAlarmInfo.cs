namespace GalroRa.ElsaviaComDevice.Constants
{

    /// <summary>
    /// Alarm configuration information
    /// </summary>

    public class ImpactAlarmInfo
    {
        /// <summary>
        /// Alert and Danger thresholds for the impact alarm, plus the machine speed.
        /// </summary>
        public float Alert;
        public float Danger;
        public int MachineSpeed;
    }
}

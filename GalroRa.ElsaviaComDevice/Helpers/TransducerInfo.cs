namespace GalroRa.ElsaviaComDevice.Helpers
{
    /// <summary>
    /// information about transducer settings
    /// received from sensor over the modbus protocol.
    /// </summary>
    public class TransducerInfo
    {
        /// <summary>
        /// These are the same threshold fields as AlarmCfg, but filled from data read off the
        /// sensor.
        /// </summary>
        public int AlarmType;
        public float Low;
        public float High;
        public float HighHigh;
    }
}

namespace GalroRa.ElsaviaComDevice.Helpers
{
    /// <summary>
    /// information about single sensor
    /// </summary>
    public class SensorInfo
    {
        /// <summary>
        /// database info
        /// </summary>
        public int Id;

        /// <summary>
        /// sensor channel (always zero)
        /// </summary>
        public int Rtu;

        /// <summary>
        /// CAN interface
        /// </summary>
        public int CanIFace;

        /// <summary>
        /// version of sensor firmware
        /// </summary>
        public int FirmwareRevision;

        public TransducerInfo[] Transducers;


        public SensorInfo()
        {
            Id = 0;
            Rtu = 0;
            CanIFace = 0;
            FirmwareRevision = 0;
            // Every slot gets its own TransducerInfo. Right after construction, all
            // ELSAVIA_MAX_TRANSDUCERS entries are non-null and can be indexed directly.
            Transducers = new TransducerInfo[ModbusMap.ELSAVIA_MAX_TRANSDUCERS];
            for (int n = 0; n < ModbusMap.ELSAVIA_MAX_TRANSDUCERS; n++)
            {
                Transducers[n] = new TransducerInfo();
            }
        }
    }
}

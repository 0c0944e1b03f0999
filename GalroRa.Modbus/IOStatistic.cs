/*
 * Holds a device id together with its received and transmitted byte counts, all set to zero on
 * construction.
 */
using System;
using System.Web;

namespace GalroRa.Modbus
{
    public class IOStatistic
    {
        public Int64 DeviceId { get; set; }
        public int RxBytes { get; set; }
        public int TxBytes { get; set; }

        public IOStatistic()
        {
            DeviceId = 0;
            RxBytes = 0;
            TxBytes = 0;
        }
    }
}

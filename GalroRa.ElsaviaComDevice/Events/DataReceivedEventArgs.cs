using System;
using System.Collections.Generic;
using GalroRa.ElsaviaComDevice.Helpers;

namespace GalroRa.ElsaviaComDevice.Events
{
    /// <summary>
    /// This class contains parameters used in DataReceived event.
    /// </summary>
    public class DataReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// This is parameter of sensor which data has been read
        /// </summary>
        public SensorPollInfo Sensor;

        /// <summary>
        /// This is recieved data
        /// </summary>
        public List<double> Data;

        /// <summary>
        /// Time when data request was sent.
        /// </summary>
        public DateTime RequestTime;

        /// <summary>
        /// The Data list is stored by reference and not copied, so handlers see any later change to
        /// it. RequestTime is when the request was sent, not when the data arrived.
        /// </summary>
        public DataReceivedEventArgs(SensorPollInfo Sensor, DateTime RequestTime, List<double> Data)
        {
            this.Sensor = Sensor;
            this.Data = Data;
            this.RequestTime = RequestTime;
        }
    }
}

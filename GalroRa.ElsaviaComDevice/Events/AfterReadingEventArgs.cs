/*
 * Event data that only carries a reference to one sensor's poll settings.
 */
using System;
using GalroRa.ElsaviaComDevice.Helpers;

namespace GalroRa.ElsaviaComDevice.Events
{
    public class AfterReadingEventArgs : EventArgs
    {
        public SensorPollInfo Sensor;

        public AfterReadingEventArgs(SensorPollInfo Sensor)
        {
            this.Sensor = Sensor;
        }
    }
}

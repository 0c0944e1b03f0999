/*
 * Event data that only carries a reference to one sensor's poll settings.
 */
using System;
using GalroRa.ElsaviaComDevice.Helpers;

namespace GalroRa.ElsaviaComDevice.Events
{
    public class BeforeReadingEventArgs : EventArgs
    {
        public SensorPollInfo Sensor;

        public BeforeReadingEventArgs(SensorPollInfo Sensor)
        {
            this.Sensor = Sensor;
        }
    }
}

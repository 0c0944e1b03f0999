/*
 * Event data carrying a single temperature value, which handlers can also overwrite.
 */
using System;

namespace GalroRa.ElsaviaComDevice.Events
{
    public class TemperatureReceivedEventArgs : EventArgs
    {
        public double Temperature { get; set; }

        public TemperatureReceivedEventArgs(double Temperature)
        {
            this.Temperature = Temperature;
        }
    }
}

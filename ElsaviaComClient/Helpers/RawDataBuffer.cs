using System;
using System.Collections.Generic;
using GalroRa.ElsaviaComDevice.Constants;

namespace GalroRa.ElsaviaComClient.Helpers
{
    /// <summary>
    /// Raw samples of the last reading, by axis, and the time it was requested
    /// </summary>
    public class RawDataBuffer
    {
        public Dictionary<Axis, List<double>> data = new Dictionary<Axis, List<double>>();
        public DateTime time;
    }

    /// <summary>
    /// Last calculated values shown on the form (in English units) and the last temperature (°C)
    /// </summary>
    public class VibrationAndTemperatureValues
    {
        public double Temperature { get; set; }
        public bool IsTemperatureValid { get; set; }
        public bool IsAVDValid { get; set; }
        public Dictionary<Axis, double> Acceleration { get; } = NewAxisValues();
        public Dictionary<Axis, double> Velocity { get; } = NewAxisValues();
        public Dictionary<Axis, double> Displacement { get; } = NewAxisValues();

        /// <summary>
        /// Each property gets its own dictionary from this call, so changing one never touches
        /// another; all three axes start at 0.
        /// </summary>
        private static Dictionary<Axis, double> NewAxisValues()
        {
            return new Dictionary<Axis, double> { { Axis.A1, 0 }, { Axis.A2, 0 }, { Axis.A3, 0 } };
        }
    }
}

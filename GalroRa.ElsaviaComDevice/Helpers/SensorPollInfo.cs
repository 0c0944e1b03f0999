/*
 * Carries the settings for reading one sensor: frequency range and resolution, axis, mode,
 * sensitivities, pre-processing choices, thresholds and AirVibe read options. Time and Samples
 * derive the period and sample count from Fmax and Fres through the static FftParameters tables,
 * so each read of either property overwrites that shared state. Clone gives a shallow copy and
 * GetHashCode mixes most scalar settings.
 */
using System;
using System.Collections.Generic;
using GalroRa.ElsaviaComDevice.Constants;
using GalroRa.ElsaviaComSignalProcessing;

namespace GalroRa.ElsaviaComDevice.Helpers
{
    /// <summary>
    /// Class containing parameters used for reading data from specified sensor.
    /// </summary>
    public class SensorPollInfo : ICloneable
    {
        /// <summary>
        /// RTU number
        /// </summary>
        public int Rtu = -1;
        public int Fmax;
        public double Fres;
        public int AvgNumber;
        public int FilterSamples;
        public Axis Axis = Axis.A123_S1;
        public SensorModes SensorMode = SensorModes.COLLECT;
        public SensorTypes SensorType = SensorTypes.ST_UNDEFINED;
        public Dictionary<Axis, float> Sensities = null;
        public bool SensitiesAreValid = false;
        public Dictionary<Axis, int> ZeroLevels = null;

        //
        // pre-processing
        //
        public bool DoDecimation = false;
        public bool DoLowPassFiltering = false;
        public bool DoHighPassFiltering = false;
        public string LowPassFilterName = null;
        public string HighPassFilterName = null;
        public int DecimationSamples = 512;

        public bool DoWindowing = false;
        public WindowFuncions WindowFunction;

        public float AlertThreshold = 0;
        public float DangerThreshold = 0;

        //
        // coomand::get_data_ex2 options
        //
        public int AirVibeAccLevel = 0;

        public bool UpdateAirVibeAccLevel = false;

        public int AirVibeHardwareFilter = 0;
        public bool UpdateAirVibeHardwareFilter = false;

        public int RawSamples = 0;

        /// <summary>
        /// measuring period in milliseconds
        /// </summary>
        public int Time
        {
            get
            {
                // Fmax must be a value in the Fmax table or the lookup throws
                // IndexOutOfRangeException; an unmatched Fres gives 0. With defaults 500 and 1.25
                // the table gives 1024 samples at rate 1280, so 1024 * 1000 / 1280 = 800.
                FftParameters.SetParameter(Fmax, Fres);
                return FftParameters.TimePeriod;
            }
        }

        /// <summary>
        /// number of samples to measure
        /// </summary>
        public int Samples
        {
            get
            {
                // A positive RawSamples bypasses the tables and FilterSamples entirely.
                if (RawSamples > 0)
                {
                    return RawSamples;
                }

                FftParameters.SetParameter(Fmax, Fres);
                // FilterSamples is added on top of the table count, e.g. 1024 + 0 with the
                // defaults; with no Fres match the result is just FilterSamples.
                return FftParameters.Samples + FilterSamples;
            }
        }

        public SensorPollInfo()
        {
            // Repeats the field initializers; DoWindowing and WindowFunction keep their type
            // defaults and Rtu stays -1.
            FilterSamples = 0;
            Fmax = 500;
            Fres = 1.25;
            AvgNumber = 1;
            Axis = Axis.A123_S1;
            SensorMode = SensorModes.COLLECT;
            SensorType = SensorTypes.ST_UNDEFINED;
            Sensities = null;
            SensitiesAreValid = false;
            ZeroLevels = null;
            DoDecimation = false;
            DoLowPassFiltering = false;
            DoHighPassFiltering = false;
            LowPassFilterName = null;
            HighPassFilterName = null;
            DecimationSamples = 512;
            AlertThreshold = 0;
            DangerThreshold = 0;
        }

        public object Clone()
        {
            // MemberwiseClone is shallow: the clone shares the Sensities and ZeroLevels
            // dictionaries, so changing an entry through one copy changes it for the other.
            return MemberwiseClone();
        }

        public override int GetHashCode()
        {
            // Each field is folded in by multiplying the running value and adding its hash, and
            // unchecked lets the products wrap. Rtu, Sensities, ZeroLevels, the filter names,
            // RawSamples and the AirVibe options are left out, so objects differing only in those
            // hash alike.
            return unchecked(
                (((((((((((((((((((((((((((((((-1774950978
                * -1521134295) + Fmax.GetHashCode())
                * -1521134295) + Fres.GetHashCode())
                * -1521134295) + AvgNumber.GetHashCode())
                * -1521134295) + Axis.GetHashCode())
                * -1521134295) + SensorMode.GetHashCode())
                * -1521134295) + SensorType.GetHashCode())
                * -1521134295) + SensitiesAreValid.GetHashCode())
                * -1521134295) + DoDecimation.GetHashCode())
                * -1521134295) + DecimationSamples.GetHashCode())
                * -1521134295) + DoWindowing.GetHashCode())
                * -1521134295) + WindowFunction.GetHashCode())
                * -1521134295) + DoLowPassFiltering.GetHashCode())
                * -1521134295) + FilterSamples.GetHashCode())
                * -1521134295) + DoHighPassFiltering.GetHashCode())
                * -1521134295) + AlertThreshold.GetHashCode())
                * -1521134295) + DangerThreshold.GetHashCode()

                );
        }
    }
}

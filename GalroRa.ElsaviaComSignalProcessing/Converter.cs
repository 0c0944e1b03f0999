/*
 * Static unit conversions for vibration quantities, picked by the target Units value. Most methods
 * only scale the input; absolute temperature also applies an offset.
 */
using System;

namespace GalroRa.ElsaviaComSignalProcessing
{
    public enum Units
    {
        English,
        Metric
    }

    public static class Converter
    {
        /// <summary>
        /// Metric treats the input as g and returns mm/s² (9.80665 m/s² per g, times 1000). English
        /// is the inverse, so 1 g becomes 9806.65 and back.
        /// </summary>
        public static double ConvertAcceleration(double Accel, Units TargetUnits)
        {
            double res = 0;
            if (TargetUnits == Units.Metric)
            {
                res = Accel * 9.80665 * 1000;
            }
            else if (TargetUnits == Units.English)
            {
                res = Accel / 9806.65;
            }
            else
            {
                // Reached only for a Units value cast from an integer outside the two named
                // members.
                throw new InvalidOperationException("Unsupported target units");
            }

            return res;
        }

        /// <summary>
        /// Velocity and displacement use the same 25.4 mm-per-inch factor: Metric multiplies and
        /// English divides, so 2 in becomes 50.8 mm.
        /// </summary>
        public static double ConvertVelocity(double Velocity, Units TargetUnits)
        {
            double res = 0;
            if (TargetUnits == Units.Metric)
            {
                res = Velocity * 25.4;
            }
            else if (TargetUnits == Units.English)
            {
                res = Velocity / 25.4;
            }
            else
            {
                throw new InvalidOperationException("Unsupported target units");
            }

            return res;
        }

        public static double ConvertDisplacement(double Displacement, Units TargetUnits)
        {
            double res = 0;
            if (TargetUnits == Units.Metric)
            {
                res = Displacement * 25.4;
            }
            else if (TargetUnits == Units.English)
            {
                res = Displacement / 25.4;
            }
            else
            {
                throw new InvalidOperationException("Unsupported target units");
            }

            return res;
        }

        /// <summary>
        /// Metric converts Fahrenheit to Celsius and English the reverse, so 212 becomes 100 and
        /// 100 becomes 212.
        /// </summary>
        public static double ConverTemperature(double T, Units TargetUnits)
        {
            double res = 0;
            if (TargetUnits == Units.Metric)
            {
                res = (T - 32.0) / 1.8;
            }
            else if (TargetUnits == Units.English)
            {
                res = T * 1.8 + 32.0;
            }
            else
            {
                throw new InvalidOperationException("Unsupported target units");
            }

            return res;
        }

        /// <summary>
        /// For temperature differences only the 1.8 scale applies, with no 32 offset, so an 18
        /// degree Fahrenheit span becomes 10 Celsius.
        /// </summary>
        public static double ConverTemperatureDiff(double T, Units TargetUnits)
        {
            double res = 0;
            if (TargetUnits == Units.Metric)
            {
                res = T / 1.8;
            }
            else if (TargetUnits == Units.English)
            {
                res = T * 1.8;
            }
            else
            {
                throw new InvalidOperationException("Unsupported target units");
            }

            return res;
        }

        /// <summary>
        /// Converts g to in/s² so that integrating over seconds gives in/s.
        /// </summary>
        public static double G2InPerSecSec(double G)
        {
            return G * 386.0885827;
        }

    }
}

/*
 * Feeds SignalProcessing synthetic 16-bit sines centred on 32768 and checks the scaling to g, the
 * acceleration, velocity and displacement figures, the spectrum peak, the inverse Hanning window
 * and the unit converter. SetParameters and SetWindowingParameters change static state, so each
 * test sets what it needs, and the windowing test puts the default back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalroRa.ElsaviaComSignalProcessing;
using Xunit;

namespace ElsaviaCom.Tests.Core
{
    public class SignalProcessingTests
    {
        /// <summary>
        /// 2560 Hz over 1024 samples gives 2.5 Hz bins, so 100 Hz (bin 40) and 250 Hz (bin 100)
        /// each fall exactly on a bin.
        /// </summary>
        const int Rate = 2560, Count = 1024;

        static List<double> RawSine(double freq, double amplitudeCounts, double phase = 0)
        {
            return Enumerable.Range(0, Count).Select(i => 32768 + amplitudeCounts * Math.Sin(2 * Math.PI * freq * i / Rate + phase)).ToList();
        }

        [Fact]
        public void RawCountsAreScaledToG()
        {
            SignalProcessing.SetParameters(Rate, 670.0);
            var g = SignalProcessing.ConvertToAcceleration(RawSine(100, 1000));
            // 1000 counts * 3000 / (65535 * 670) is about 0.0683 g peak. An average near zero
            // shows the 32768 offset is removed.
            double expected = 1000 * 3000.0 / (65535.0 * 670.0);
            Assert.InRange(g.Max(), expected * 0.98, expected * 1.02);
            Assert.InRange(g.Average(), -expected * 0.05, expected * 0.05);
        }

        [Fact]
        public void AccelerationVelocityDisplacementOfASine()
        {
            SignalProcessing.SetParameters(Rate, 670.0, 1.5, 1500);
            const double freq = 100;
            double amplitudeG = 1000 * 3000.0 / (65535.0 * 670.0);
            // a cosine integrates to a sine with no offset
            SignalProcessing.CalculateAVD(RawSine(freq, 1000, Math.PI / 2), out double a, out double v, out double d);
            Assert.InRange(a, amplitudeG / Math.Sqrt(2) * 0.9, amplitudeG / Math.Sqrt(2) * 1.1);
            // 386.0885827 in/s² per g, divided by 2πf, integrates acceleration: 0.0683 g at 100 Hz
            // gives about 0.042 in/s peak, which is checked as RMS.
            double vPeak = amplitudeG * 386.0885827 / (2 * Math.PI * freq);   // in/s
            Assert.InRange(v, vPeak / Math.Sqrt(2) * 0.8, vPeak / Math.Sqrt(2) * 1.2);
            double dPeakMils = vPeak / (2 * Math.PI * freq) * 1000;   // displacement is twice its maximum, in mils
            // This is about 0.067 mils peak, and the accepted window runs from twice it to over
            // four times it.
            Assert.InRange(d, 2 * dPeakMils * 0.9, 4 * dPeakMils * 1.1);
        }

        [Fact]
        public void SpectrumOfASinePeaksAtItsFrequency()
        {
            const double freq = 250;                                    // bin 100: 250 Hz * 1024 samples / 2560 Hz
            // The offset is removed by hand here, and the amplitude comes back in input counts:
            // 1000 at bin 100.
            var spectrum = SignalProcessing.SpectrumOfAcceleration(RawSine(freq, 1000).Select(x => x - 32768).ToList());
            Assert.Equal(100, spectrum.IndexOf(spectrum.Max()));
            Assert.InRange(spectrum[100], 990, 1010);

            // the client's path: the acceleration FFT that CalculateAVD keeps, through Spectrum
            SignalProcessing.SetParameters(Rate, 670.0, 1.5, 1500);
            var fft = new List<double>();
            // Only the second list argument is supplied, to take the FFT; every other optional
            // output is null.
            SignalProcessing.CalculateAVD(RawSine(freq, 1000), out _, out _, out _, null, fft, null, null, null, null, null, null, null);
            var accel = SignalProcessing.Spectrum(fft);
            double amplitudeG = 1000 * 3000.0 / (65535.0 * 670.0);
            Assert.Equal(100, accel.IndexOf(accel.Max()));
            Assert.InRange(accel[100], amplitudeG * 0.99, amplitudeG * 1.01);
        }

        [Fact]
        public void InverseHanningWindowGivesFiniteValues()
        {
            SignalProcessing.SetParameters(Rate, 670.0, 1.5, 1500);
            SignalProcessing.SetWindowingParameters(true, WindowFuncions.InverseHanningWindow);
            try
            {
                SignalProcessing.CalculateAVD(RawSine(100, 1000), out double a, out double v, out double d);
                Assert.All(new[] { a, v, d }, x => Assert.False(double.IsNaN(x) || double.IsInfinity(x)));
            }
            finally
            {
                // Restores the defaults, because the window setting is static and would otherwise
                // carry into later tests.
                SignalProcessing.SetWindowingParameters(false, WindowFuncions.HanningWindow);
            }
        }

        [Fact]
        public void ConverterConvertsUnitsBothWays()
        {
            // One inch is 25.4 mm and 212 °F is 100 °C, each checked to six decimal places in both
            // directions.
            Assert.Equal(25.4, Converter.ConvertVelocity(1.0, Units.Metric), 6);
            Assert.Equal(1.0, Converter.ConvertDisplacement(25.4, Units.English), 6);
            Assert.Equal(100.0, Converter.ConverTemperature(212.0, Units.Metric), 6);
            Assert.Equal(212.0, Converter.ConverTemperature(100.0, Units.English), 6);
        }
    }
}

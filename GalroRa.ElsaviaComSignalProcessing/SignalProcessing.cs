/*
 * Turns raw sample counts into acceleration, velocity and displacement figures and spectra. Shared
 * static settings (sample rate and its reciprocal, G coefficient or Multiplier override, filter
 * band and windowing) are set through SetParameters and SetWindowingParameters. Later calls read
 * them, so they apply to every caller until changed. CalculateAVD chains NormalizeData,
 * ConvertToG, an optional window and FFTFilter, then converts to in/s² and integrates twice,
 * filtering after each step. All FFT code shares one layout: a list zero-padded to a power of two,
 * index 0 unused, with real and imaginary parts interleaved from index 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalroRa.ElsaviaComSignalProcessing
{
    public enum FrequencyFilter
    {
        HighPass,
        LowPass,
        BandPass
    }

    public enum WindowFuncions
    {
        HanningWindow,
        InverseHanningWindow,
        HammingWindow,
        InverseHammingWindow,
    }

    public static class SignalProcessing
    {
        /// <summary>
        /// Used as the time step dt after each integration; every SetParameters overload keeps it
        /// equal to 1 / SamplesPerSecond.
        /// </summary>
        private static double SecondsPerSample = 1.0 / 2560; //seconds
        private static int SamplesPerSecond = 256 * 10;
        /// <summary>
        /// Divides the raw-to-g scale 3000 / (65535 * GKoefficient), which Multiplier replaces when
        /// set.
        /// </summary>
        private static double GKoefficient = 670.0;
        /// <summary>
        /// Written by both NormalizeData overloads as the midpoint of the sample range, truncated
        /// to int.
        /// </summary>
        public static int MiddleLevel { get; set; }
        /// <summary>
        /// Band used by CalculateAVD and FilterRawData, and by ConvertToVelocity when filtering;
        /// the one- and two-argument SetParameters reset it to 1.5 and 1500.
        /// </summary>
        private static double HighPassFrequency = 1.5;
        private static double LowPassFrequency = 1500;
        /// <summary>
        /// Off by default, so CalculateAVD applies no window until SetWindowingParameters enables
        /// one.
        /// </summary>
        private static bool DoWindowing = false;
        private static WindowFuncions WindowFunction = WindowFuncions.HanningWindow;

        public static int MinimalValuableHighpassValue(int SamplesCount, int SamplingRate)
        {
            // Rounds the count up to a power of two as the FFT does, then divides by integer
            // division: 1000 samples at 2560 Hz pad to 1024, giving 2.
            int SamplesCount2 = (int)Math.Pow(2, Math.Ceiling(Math.Log(SamplesCount) / Math.Log(2.0)));
            return SamplingRate / SamplesCount2;
        }

        public const double G_KOEFF_KIONIX = 670.0;
        public const double G_KOEFF_832M = 50.0;
        public const double G_AIRVIBE_SENSITIVITY = 750.0;

        /// <summary>
        /// When non-null, this value is used as the raw-to-g factor in ConvertToG, ConvertToGItself
        /// and ConvertGToRaw instead of the GKoefficient formula.
        /// </summary>
        public static double? Multiplier = null;

        /// <summary>
        /// Also resets GKoefficient to G_KOEFF_KIONIX and the band to its defaults; a rate of 0
        /// makes SecondsPerSample positive infinity.
        /// </summary>
        public static void SetParameters(int SamplesPerSecond)
        {
            SecondsPerSample = 1.0 / SamplesPerSecond;
            SignalProcessing.SamplesPerSecond = SamplesPerSecond;
            SignalProcessing.GKoefficient = G_KOEFF_KIONIX;
            SignalProcessing.HighPassFrequency = 1.5;
            SignalProcessing.LowPassFrequency = 1500;
        }

        public static void SetParameters(int SamplesPerSecond, double GKoeff)
        {
            SecondsPerSample = 1.0 / SamplesPerSecond;
            SignalProcessing.SamplesPerSecond = SamplesPerSecond;
            SignalProcessing.GKoefficient = GKoeff;
            SignalProcessing.HighPassFrequency = 1.5;
            SignalProcessing.LowPassFrequency = 1500;
        }

        /// <summary>
        /// The only overload that sets the filter band.
        /// </summary>
        public static void SetParameters(int SamplesPerSecond, double GKoeff, double HighPassFrequency, double LowPassFrequency)
        {
            SecondsPerSample = 1.0 / SamplesPerSecond;
            SignalProcessing.SamplesPerSecond = SamplesPerSecond;
            SignalProcessing.GKoefficient = GKoeff;
            SignalProcessing.HighPassFrequency = HighPassFrequency;
            SignalProcessing.LowPassFrequency = LowPassFrequency;
        }

        /// <summary>
        /// Read only by CalculateAVD.
        /// </summary>
        public static void SetWindowingParameters(bool doWindowing, WindowFuncions windowFunction)
        {
            DoWindowing = doWindowing;
            WindowFunction = windowFunction;
        }

        /// <summary>
        /// universal function for converting raw converter samples. can work with any count of passed samples
        /// </summary>
        /// <param name="Samples"></param>
        /// <returns>converted acceleration in g-force</returns>
        public static List<double> ConvertToAcceleration(List<double> Samples)
        {
            // An empty list throws at Samples[0] inside NormalizeData, which also updates
            // MiddleLevel.
            return ConvertToG(NormalizeData(Samples));
        }

        public static void CalculateAVD(List<double> Samples, out double Acceleration, out double Velocity, out double Displacement)
        {
            CalculateAVD(Samples, out Acceleration, out Velocity, out Displacement, null, null, null, null, null, null, null, null, null);
        }

        /// <summary>
        /// Each non-null list receives a copy of one stage; null skips it. Acceleration is the RMS
        /// in g after filtering. Velocity is the RMS in in/s. Displacement is twice the largest
        /// filtered displacement, times 1000, so inches become thousandths of an inch.
        /// </summary>
        public static void CalculateAVD(List<double> Samples, out double Acceleration, out double Velocity, out double Displacement, List<double> AccelRaw, List<double> AccelFFT, List<double> AccelIFFT, List<double> VelocityRaw, List<double> VelocityFFT, List<double> VelocityIFFT, List<double> DisplRaw, List<double> DisplFFT, List<double> DisplIFFT)
        {
            Acceleration = Velocity = Displacement = 0;

            List<double> RawSamples = new List<double>();
            RawSamples.AddRange(Samples);
            List<double> AccelG = ConvertToAcceleration(RawSamples);
            // The window comes before the AccelRaw copy and the first filter, so AccelRaw holds
            // windowed values.
            if (DoWindowing) ApplyWindowFunc(AccelG, WindowFunction);

            if (AccelRaw != null)
            {
                foreach (var val in AccelG)
                {
                    AccelRaw.Add(val);
                }
            }

            // Replaces AccelG's contents with the band-limited signal; AccelFFT gets the filtered
            // spectrum in the 2 * nn + 1 interleaved layout.
            FFTFilter(AccelG, SamplesPerSecond, HighPassFrequency, LowPassFrequency, AccelFFT);

            if (AccelIFFT != null)
            {
                foreach (var val in AccelG)
                {
                    AccelIFFT.Add(val);
                }
            }

            Acceleration = Rms(AccelG);

            // Convert to in/s² so the next integration gives in/s.
            for (int i = 0; i < AccelG.Count; i++)
                AccelG[i] = Converter.G2InPerSecSec(AccelG[i]);

            // The integral is in sample units, so each value is multiplied by dt: a constant 1
            // in/s² at 2560 Hz reaches 2560 * (1/2560) = 1 in/s after 2560 steps.
            AccelG = CumulativeTrapezoidalIntegration(AccelG);

            for (int i = 0; i < AccelG.Count; i++)
                AccelG[i] *= SecondsPerSample;

            if (VelocityRaw != null)
            {
                foreach (var val in AccelG)
                {
                    VelocityRaw.Add(val);
                }
            }

            // Integration boosts low frequencies, so filtering again applies the high-pass cut to
            // the integrated signal.
            FFTFilter(AccelG, SamplesPerSecond, HighPassFrequency, LowPassFrequency, VelocityFFT);

            if (VelocityIFFT != null)
            {
                foreach (var val in AccelG)
                {
                    VelocityIFFT.Add(val);
                }
            }

            Velocity = Rms(AccelG);

            AccelG = CumulativeTrapezoidalIntegration(AccelG);

            for (int i = 0; i < AccelG.Count; i++)
                AccelG[i] *= SecondsPerSample;

            if (DisplRaw != null)
            {
                foreach (var val in AccelG)
                {
                    DisplRaw.Add(val);
                }
            }

            FFTFilter(AccelG, SamplesPerSecond, HighPassFrequency, LowPassFrequency, DisplFFT);

            if (DisplIFFT != null)
            {
                foreach (var val in AccelG)
                {
                    DisplIFFT.Add(val);
                }
            }

            double min, max;
            // Only max is used, so the result depends on the positive peak alone: a peak of 0.002
            // in gives 4.0.
            FindMinMax(AccelG, out min, out max);

            Displacement = max * 2 * 1000.0;
        }

        public static List<double> ConvertToVelocity(List<double> data)
        {
            return ConvertToVelocity(data, true);
        }

        /// <summary>
        /// Expects values already in g and does no normalization. Filtering, which applies both
        /// band edges, happens only before integration and only when requested.
        /// </summary>
        public static List<double> ConvertToVelocity(List<double> data, bool useHighPassFilter)
        {
            List<double> VelocityG = new List<double>();
            for (int i = 0; i < data.Count; i++)
            {
                VelocityG.Add(data[i]);
            }

            if (useHighPassFilter)
            {
                FFTFilter(VelocityG, SamplesPerSecond, HighPassFrequency, LowPassFrequency);
            }

            for (int i = 0; i < VelocityG.Count; i++)
                VelocityG[i] = Converter.G2InPerSecSec(VelocityG[i]);

            VelocityG = CumulativeTrapezoidalIntegration(VelocityG);
            for (int i = 0; i < VelocityG.Count; i++)
                VelocityG[i] *= SecondsPerSample;
            return VelocityG;
        }

        /// <summary>
        /// Subtracts the midpoint of the range so the signal centers on zero: samples from 100 to
        /// 300 become -100 to 100. An empty list throws at Samples[0].
        /// </summary>
        public static List<double> NormalizeData(List<double> Samples)
        {
            double min = Samples[0];
            double max = Samples[0];

            foreach (var sample in Samples)
            {
                if (sample < min) min = sample;
                if (sample > max) max = sample;
            }

            MiddleLevel = (int)((max - min) / 2.0 + min);


            min /= 2.0;
            max /= 2.0;

            List<double> RetVal = new List<double>();

            foreach (var sample in Samples)
                RetVal.Add(sample - min - max);

            return RetVal;
        }

        public static List<double> NormalizeData(List<int> Samples)
        {
            int min = Samples[0];
            int max = Samples[0];

            foreach (var sample in Samples)
            {
                if (sample < min) min = sample;
                if (sample > max) max = sample;
            }

            // The two halvings use integer division, which truncates toward zero, before the
            // values are converted to double.
            MiddleLevel = (max - min) / 2 + min;

            min /= 2;
            max /= 2;

            List<double> RetVal = new List<double>();

            foreach (int isample in Samples)
            {
                double sample = isample;
                RetVal.Add(sample - min - max);
            }

            return RetVal;
        }

        /// <summary>
        /// Same centering done in place; it does not update MiddleLevel.
        /// </summary>
        public static void NormalizeDataItself(List<double> Samples)
        {
            double min = Samples[0];
            double max = Samples[0];

            foreach (var sample in Samples)
            {
                if (sample < min) min = sample;
                if (sample > max) max = sample;
            }

            min /= 2.0;
            max /= 2.0;

            for (int i = 0; i < Samples.Count; i++)
                Samples[i] = Samples[i] - min - max;
        }

        /// <summary>
        /// converts from raw converter values to g-force values
        /// </summary>
        /// <param name="Samples"></param>
        /// <returns></returns>
        public static List<double> ConvertToG(List<double> Samples)
        {
            List<double> RetVal = new List<double>();

            // With GKoefficient 670 the factor is 3000 / 43908450 ≈ 6.83e-5 g per count, so 1000
            // counts give about 0.068 g.
            double Multipl = 3000.0 / (65535.0 * GKoefficient);
            if (Multiplier != null) Multipl = Multiplier.Value;

            foreach (var sample in Samples)
                RetVal.Add(sample * Multipl);

            return RetVal;
        }

        public static void ConvertToGItself(List<double> Samples)
        {
            double Multipl = 3000.0 / (65535.0 * GKoefficient);
            if (Multiplier != null) Multipl = Multiplier.Value;

            for (int i = 0; i < Samples.Count; i++)
                Samples[i] *= Multipl;
        }

        /// <summary>
        /// Inverse of ConvertToG, truncated toward zero: 1 g at GKoefficient 670 gives 14636.
        /// </summary>
        public static int ConvertGToRaw(double g)
        {
            double Multipl = 3000.0 / (65535.0 * GKoefficient);
            if (Multiplier != null) Multipl = Multiplier.Value;

            return (int)(g / Multipl);
        }

        public static int ConvertGToRaw(double g, double GKoeff)
        {
            // Overwrites the shared GKoefficient, so later ConvertToG and CalculateAVD calls use
            // it too.
            GKoefficient = GKoeff;
            return ConvertGToRaw(g);
        }

        /// <summary>
        /// Solves the ConvertToG formula for the coefficient from a reading at a known g: 14636
        /// counts at 1 g give about 670.
        /// </summary>
        public static double CalculateK(double g, double Raw)
        {
            //raw = multipl * k
            return (Raw * 3000.0) / (65535.0 * g);
        }

        /// <summary>
        /// Inverse of CalculateK: k 670 at 1 g gives about 14636.15 raw ticks.
        /// </summary>
        public static double CalculateRawTicksFromK(double g, double k)
        {
            return k * (65535.0 * g) / 3000.0;
        }

        /// <summary>
        /// In-place radix-2 complex FFT. Real parts sit at 2k+1 and imaginary parts at 2k+2 for k
        /// below FFTLength. FFTLength must be a power of two and the list needs at least 2 *
        /// FFTLength + 1 entries. The inverse is unscaled, so callers divide by FFTLength.
        /// </summary>
        public static void FFT(List<double> FFTArray, int FFTLength, bool IsInverse)
        {
            int IsignValue = IsInverse ? -1 : 1;
            double arg;

            int size2, i, j, sizeShiftA;
            int nu, nu1, nu2;
            double temp;
            double i2_, i1_;
            double uRe, uIm, fiRe, fiIm;

            size2 = FFTLength * 2;

            j = 1;

            // Bit-reversal permutation: j tracks the reversed position of i, and each complex pair
            // is swapped once, only when j > i.
            for (i = 1; i < size2; i += 2)
            {
                if (j > i)
                {
                    temp = FFTArray[i];
                    FFTArray[i] = FFTArray[j];
                    FFTArray[j] = temp;
                    temp = FFTArray[i + 1];
                    FFTArray[i + 1] = FFTArray[j + 1];
                    FFTArray[j + 1] = temp;
                }
                sizeShiftA = size2 >> 1;

                while ((sizeShiftA >= 2) && (j > sizeShiftA))
                {
                    j -= sizeShiftA;
                    sizeShiftA >>= 1;
                }
                j += sizeShiftA;
            }

            // Butterfly passes: nu is the half-span in list entries (two per complex point) and
            // doubles each pass until it reaches the full size.
            for (nu = 2; size2 > nu; nu = nu2)
            {
                nu2 = 2 * nu;
                arg = 2 * Math.PI / (IsignValue * nu);
                i2_ = Math.Sin(0.5 * arg);
                // uRe = cos(arg) - 1 and uIm = sin(arg), so the updates below rotate the twiddle
                // by arg using a recurrence instead of calling sin and cos per point.
                uRe = -2.0 * i2_ * i2_;
                uIm = Math.Sin(arg);
                fiRe = 1;
                fiIm = 0.0;

                for (nu1 = 1; nu1 < nu; nu1 += 2)
                {
                    for (i = nu1; i < size2; i += nu2)
                    {
                        j = i + nu;
                        i1_ = fiRe * FFTArray[j] - fiIm * FFTArray[j + 1];
                        i2_ = fiRe * FFTArray[j + 1] + fiIm * FFTArray[j];
                        FFTArray[j] = FFTArray[i] - i1_;
                        FFTArray[j + 1] = FFTArray[i + 1] - i2_;
                        FFTArray[i] = FFTArray[i] + i1_;
                        FFTArray[i + 1] = FFTArray[i + 1] + i2_;
                    }
                    temp = fiRe;
                    fiRe = temp * uRe - fiIm * uIm + fiRe;
                    fiIm = fiIm * uRe + temp * uIm + fiIm;
                }
            }
        }

        /// <summary>
        /// Unit-step trapezoid sum of the same length, starting at 0: [2, 4, 6] gives [0, 3, 8]. An
        /// empty list gives [0]. Callers multiply by dt.
        /// </summary>
        public static List<double> CumulativeTrapezoidalIntegration(List<double> Data)
        {
            List<double> RetVal = new List<double>() { 0 };
            for (int i = 1; i < Data.Count; i++)
                RetVal.Add(RetVal[i - 1] + (Data[i] + Data[i - 1]) / 2.0);
            return RetVal;
        }

        /// <summary>
        /// Gridline step over count intervals: Min 0 and Max 50 give 5. Steps above 65535 are
        /// truncated to an integer, a negative truncation falls back to int.MaxValue / count, and 0
        /// becomes 1.
        /// </summary>
        public static double GetAxisYInterval(double Min, double Max, int count = 10)
        {
            double Ret = (Max - Min) / count;

            if (Ret > 65535) // overlimit
            {
                // try to fix
                Ret = (int)((Max - Min) / count);
                if (Ret < 0) Ret = (int)(int.MaxValue / count);
            }

            if (Ret == 0) Ret = 1;

            return Ret;
        }

        public static void FindMinMax(List<double> Data, out double Min, out double Max)
        {
            // LINQ Min and Max throw InvalidOperationException on an empty list.
            Min = Data.Min();
            Max = Data.Max();

            double diff = (Max - Min) / 20.0;
            Min = Min + diff;
            Min = Min - diff;
        }

        public static double FindMin(List<double> data)
        {
            // Linear scan seeded with the first element, so an empty list throws; FindMax works
            // the same way.
            double Min = data[0];

            foreach (var val in data)
                if (val < Min) Min = val;

            return Min;
        }

        public static double FindMax(List<double> data)
        {
            double Max = data[0];

            foreach (var val in data)
                if (val > Max) Max = val;

            return Max;
        }

        /// <summary>
        /// Combines the mean with the sample standard deviation; a constant list [3, 3] gives 3. A
        /// single sample gives NaN through StdDeviation.
        /// </summary>
        public static double Rms(List<double> data)
        {
            double Mean = SignalProcessing.Mean(data);
            double StdVal = StdDeviation(data);

            return Math.Sqrt((Mean * Mean) + (StdVal * StdVal));
        }

        public static double StdDeviation(List<double> data)
        {
            double Mean = SignalProcessing.Mean(data);

            double sum = 0.0;
            foreach (var val in data)
            {
                double value = val - Mean;
                sum += value * value;
            }

            // Uses the n - 1 denominator, so one sample gives 0/0 = NaN; an empty list already has
            // a NaN mean.
            return Math.Sqrt(sum / (data.Count - 1));
        }

        public static double Mean(List<double> data)
        {
            double Mean = 0;

            foreach (var val in data)
                Mean += val;

            Mean = Mean / data.Count;
            return Mean;
        }

        public static void FFTFilter(List<double> data, int SamplingRate, double HighPassFrequency, double LowPassFrequency)
        {
            FFTFilter(data, SamplingRate, HighPassFrequency, LowPassFrequency, null);
        }

        /// <summary>
        /// Returns the raw forward spectrum of the zero-padded data in the shared layout, 2 * nn +
        /// 1 entries long, ready for Spectrum.
        /// </summary>
        public static List<double> GetFFTData(List<double> data)
        {
            List<double> RetVal = new List<double>();
            int nn = (int)Math.Pow(2, Math.Ceiling(Math.Log(data.Count) / Math.Log(2.0)));
            int iNN = nn * 2 + 1;
            List<double> FFTArray = new List<double>();
            for (int i = 0; i < iNN; i++)
                FFTArray.Add(0);

            for (int i = 0; i < data.Count; i++)
            {
                FFTArray[(2 * i) + 1] = data[i];
                FFTArray[(2 * i) + 2] = 0.0;
            }

            FFT(FFTArray, nn, false);

            foreach (var val in FFTArray)
                RetVal.Add(val);

            return RetVal;
        }

        /// <summary>
        /// Band-limits data in place. It pads to nn, transforms forward, zeroes bins outside the
        /// band, optionally copies the spectrum, transforms back, scales by 1/nn, and replaces data
        /// with the first N real parts. Bin k stands for k * SamplingRate / nn Hz.
        /// </summary>
        public static void FFTFilter(List<double> data, int SamplingRate, double HighPassFrequency, double LowPassFrequency, List<double> FFTData)
        {
            // filtering
            int N = data.Count;

            int nn = (int)Math.Pow(2, Math.Ceiling(Math.Log(N) / Math.Log(2.0)));
            int iNN = nn * 2 + 1;
            List<double> FFTArray = new List<double>();
            for (int i = 0; i < iNN; i++)
                FFTArray.Add(0);

            for (int i = 0; i < N; i++)
            {
                FFTArray[(2 * i) + 1] = data[i];
                FFTArray[(2 * i) + 2] = 0.0;
            }

            FFT(FFTArray, nn, false);

            // highpass
            int HighPassIndex = (int)((nn * HighPassFrequency) / (SamplingRate)) * 2 + 1;
            if (HighPassIndex >= iNN - 2) HighPassIndex = iNN - 2;

            for (int i = 1; i < HighPassIndex; i += 2)
            {
                FFTArray[i] = 0.0;
                FFTArray[i + 1] = 0.0;
                // The matching entries counted from the end of the list are set from the values
                // just zeroed, so they are cleared too.
                FFTArray[iNN - (i - 1) - 2] = FFTArray[i];
                FFTArray[iNN - (i - 1) - 1] = -FFTArray[i + 1];
            }

            // lowpass
            if ((SamplingRate / 2) > LowPassFrequency)
            {
                int LowPassIndex = (int)((nn * LowPassFrequency) / (SamplingRate)) * 2 + 1;
                if (LowPassIndex >= iNN - 2) LowPassIndex = iNN - 2;
                HighPassIndex = FFTArray.Count - LowPassIndex;
                if (HighPassIndex >= iNN - 2) HighPassIndex = iNN - 2;
                for (int i = LowPassIndex; i < HighPassIndex; i += 2)
                {
                    FFTArray[i] = 0.0;
                    FFTArray[i + 1] = 0.0;
                }

            }
            // The copy is taken after zeroing and before the inverse transform, so it shows the
            // filtered spectrum.
            if (FFTData != null) foreach (var val in FFTArray) FFTData.Add(val);

            FFT(FFTArray, nn, true);

            // The inverse transform is unscaled, so dividing by nn restores the original
            // amplitude; the padding beyond N is then dropped.
            for (int i = 0; i < nn; i++)
            {
                FFTArray[2 * i + 1] /= nn;
                FFTArray[2 * i + 2] /= nn;
            }

            // re passing filterd array
            data.Clear();
            for (int i = 0; i < N; i++)
                data.Add(FFTArray[2 * i + 1]);
        }

        /// <summary>
        /// Expects the 2 * nn + 1 layout, where integer Count / 4 equals nn / 2. Each bin magnitude
        /// is divided by nn / 2, so a sine of amplitude A reads about A. Only the first nn / 2 bins
        /// are kept, up to half the rate.
        /// </summary>
        public static List<double> Spectrum(List<double> FFTData)
        {
            List<double> Ret = new List<double>();

            for (int i = 0; i < FFTData.Count / 2; i++)
            {
                double a = (FFTData[(i * 2) + 1] / (FFTData.Count / 4));
                double b = (FFTData[(i * 2) + 2] / (FFTData.Count / 4));

                double val = Math.Sqrt((a * a) + (b * b));
                Ret.Add(val);
            }

            int LastHalf = FFTData.Count / 4;
            int HalfCount = FFTData.Count / 4;

            Ret.RemoveRange(LastHalf, HalfCount);
            return Ret;
        }

        /// <summary>
        /// Gives the same result as Spectrum(GetFFTData(AccelData)); SpectrumOfVelocity repeats the
        /// same steps.
        /// </summary>
        public static List<double> SpectrumOfAcceleration(List<double> AccelData)
        {
            int N = AccelData.Count;

            /*
             * FFTs are calculated on packets that are the exponents
             * of two. We must filter this excess. This is done
             * by writing zeroes to fill the rest of packet.
             */
            int nn = (int)Math.Pow(2, Math.Ceiling(Math.Log(N) / Math.Log(2.0)));
            int iNN = nn * 2 + 1;
            List<double> FFTArray = new List<double>();
            for (int i = 0; i < iNN; i++)
                FFTArray.Add(0);

            for (int i = 0; i < N; i++)
            {
                FFTArray[(2 * i) + 1] = AccelData[i];
                FFTArray[(2 * i) + 2] = 0.0;
            }

            FFT(FFTArray, nn, false);
            /* --- FFT end --- */

            List<double> TempArray = new List<double>();
            foreach (var val in FFTArray)
                TempArray.Add(val);
            List<double> Ret = new List<double>();

            for (int i = 0; i < TempArray.Count / 2; i++)
            {
                double a = (TempArray[(i * 2) + 1] / (TempArray.Count / 4));
                double b = (TempArray[(i * 2) + 2] / (TempArray.Count / 4));

                double val = Math.Sqrt((a * a) + (b * b));
                Ret.Add(val);
            }

            int LastHalf = TempArray.Count / 4;
            int HalfCount = TempArray.Count / 4;

            Ret.RemoveRange(LastHalf, HalfCount);
            return Ret;
        }

        public static List<double> SpectrumOfVelocity(List<double> VelocityData)
        {
            int N = VelocityData.Count;

            int nn = (int)Math.Pow(2, Math.Ceiling(Math.Log(N) / Math.Log(2.0)));
            int iNN = nn * 2 + 1;
            List<double> FFTArray = new List<double>();
            for (int i = 0; i < iNN; i++)
                FFTArray.Add(0);

            for (int i = 0; i < N; i++)
            {
                FFTArray[(2 * i) + 1] = VelocityData[i];
                FFTArray[(2 * i) + 2] = 0.0;
            }

            FFT(FFTArray, nn, false);

            List<double> TempArray = new List<double>();
            foreach (var val in FFTArray)
                TempArray.Add(val);
            List<double> Ret = new List<double>();

            for (int i = 0; i < TempArray.Count / 2; i++)
            {
                double a = (TempArray[(i * 2) + 1] / (TempArray.Count / 4));
                double b = (TempArray[(i * 2) + 2] / (TempArray.Count / 4));

                double val = Math.Sqrt((a * a) + (b * b));
                Ret.Add(val);
            }

            int LastHalf = TempArray.Count / 4;
            int HalfCount = TempArray.Count / 4;

            Ret.RemoveRange(LastHalf, HalfCount);
            return Ret;
        }


        public static void ApplyWindowFunc(List<double> Data, WindowFuncions Func)
        {
            // A value outside the four named members leaves Data unchanged.
            switch (Func)
            {
                case WindowFuncions.HanningWindow:
                    ApplyHanningWindow(Data, false);
                    break;
                case WindowFuncions.InverseHanningWindow:
                    ApplyHanningWindow(Data, true);
                    break;
                case WindowFuncions.HammingWindow:
                    ApplyHammingWindow(Data, false);
                    break;
                case WindowFuncions.InverseHammingWindow:
                    ApplyHammingWindow(Data, true);
                    break;
            }
        }

        /// <summary>
        /// Multiplies in place by 0.54 - 0.46 cos(2πi / (count - 1)), or divides when inverse. The
        /// weights run from 0.08 at the ends to 1 in the middle. A one-element list yields NaN.
        /// </summary>
        public static void ApplyHammingWindow(List<double> Data, bool IsInverse)
        {
            var count = Data.Count;
            for (int i = 0; i < count; i++)
            {
                if (IsInverse) Data[i] /= 0.54 - 0.46 * (float)Math.Cos(2 * Math.PI * i / (count - 1));
                else Data[i] *= 0.54 - 0.46 * (float)Math.Cos(2 * Math.PI * i / (count - 1));

            }
        }

        /// <summary>
        /// Weights are 1 - cos(2πi / (count - 1)) and peak at 2: count 5 gives 0, 1, 2, 1, 0. The
        /// inverse skips zero weights so the ends are left as they are.
        /// </summary>
        public static void ApplyHanningWindow(List<double> Data, bool IsInverse)
        {
            var count = Data.Count;
            for (int i = 0; i < count; i++)
            {
                if (IsInverse) { double w = 1.0 * (1.0 - Math.Cos(2.0 * Math.PI * i / (count - 1))); if (w != 0.0) Data[i] /= w; }
                else Data[i] *= 1.0 * (1.0 - Math.Cos(2.0 * Math.PI * i / (count - 1)));
            }
        }

        public static bool IsPowerOfTwo(int Number)
        {
            if (Number < 0)
                throw new ArgumentException();
            // A power of two has a single set bit, so clearing the lowest bit leaves 0: 8 & 7 ==
            // 0. Zero returns false.
            return Number != 0 && (Number & (Number - 1)) == 0;
        }

        /// <summary>
        /// Doubles from 2 until reaching Number, so 5 gives 8 and 1 gives 1; 0 gives 2 and a
        /// negative input throws.
        /// </summary>
        public static int ThisOrNextPowerOfTwo(int Number)
        {
            if (IsPowerOfTwo(Number)) return Number;
            int i;
            for (i = 2; i < Number; i *= 2) { }
            return i;
        }

        /// <summary>
        /// One output per call. The caller keeps delayLine, with at least ntaps slots, between
        /// calls: the newest input goes in slot 0, the dot product is taken, then everything shifts
        /// one slot so the oldest value drops off.
        /// </summary>
        public static double FirBasic(double input, int ntaps, double[] coefficients, double[] delayLine)
        {
            int n;
            double accumulator = 0;

            delayLine[0] = input;

            for (n = 0; n < ntaps; n++)
                accumulator += coefficients[n] * delayLine[n];

            for (n = ntaps - 2; n >= 0; n--)
                delayLine[n + 1] = delayLine[n];

            return accumulator;
        }

        /// <summary>
        /// Keeps every decimationRate-th sample from the first: 10 samples at rate 3 keep indices
        /// 0, 3, 6 and 9.
        /// </summary>
        public static List<double> Decimation(List<double> data, int decimationRate)
        {
            List<double> Ret = new List<double>();
            for (int i = 0; i < data.Count; i += decimationRate)
            {
                Ret.Add(data[i]);
            }
            return Ret;
        }

        /// <summary>
        /// Counts samples whose absolute value is strictly above limit, so one peak spanning
        /// several samples counts several times.
        /// </summary>
        public static int ImpactCount(List<double> data, double limit)
        {
            int ImpactCount = 0;
            for (int i = 0; i < data.Count; i++)
            {
                if (Math.Abs(data[i]) > limit) ImpactCount++;
            }

            return ImpactCount;
        }

        /// <summary>
        /// Filters in place using the shared rate and band.
        /// </summary>
        public static void FilterRawData(List<double> data)
        {
            FFTFilter(data, SamplesPerSecond, HighPassFrequency, LowPassFrequency);
        }
    }
}

using System.Collections.Generic;

namespace GalroRa.ElsaviaComDevice.Constants
{
    /// <summary>
    /// Contains fft-related parameters
    /// </summary>
    public static class FftParameters
    {
        //
        // These arrays contains parameters of periodicity of reading and number of samples
        // according to specified Fres
        //
        // 0 means invalid values
        //
        // fmax_arr defines index in this arrays for specified frequency
        // (FMAX_COUNT = 12)
        //
        public static int[] fmax_arr = { 6, 13, 25, 50, 100, 200, 500, 1000, 2000, 3200, 5000, 10000 };
        /// <summary>
        /// Parallel to fmax_arr, so the same index applies to both. TimePeriod is samples * 1000 /
        /// rate_arr[index], which gives the capture length in milliseconds.
        /// </summary>
        public static int[] rate_arr = { 16, 32, 64, 128, 256, 512, 1280, 2560, 5120, 8192, 12800, 25600 };
        /// <summary>
        /// A flattened 12 x 9 table. Row = index in fmax_arr, column = Fres option, and the row
        /// starts at index * 9. A 0 ends the valid options of a row. Values are stored rounded
        /// (0.313, 1.563), and callers must pass them in that form.
        /// </summary>
        public static double[] fres_arr = {
                                              0.0625, 0.0000, 0.0000, 0.0000, 0.0000, 0.0000, 0.0000, 0.0000, 0.0000, // Fmax index = 0
	                                              0.0625, 0.125, 0.0000, 0.0000, 0.0000, 0.0000, 0.0000, 0.0000, 0.0000, // Fmax index = 1
	                                              0.063, 0.125, 0.25, 0.0000, 0.0000, 0.0000, 0.0000, 0.0000, 0.0000, // Fmax index = 2
	                                              0.063, 0.125, 0.25, 0.5, 0.0000, 0.0000, 0.0000, 0.0000, 0.0000, // Fmax index = 3
	                                              0.063, 0.125, 0.25, 0.5, 1, 0.0000, 0.0000, 0.0000, 0.0000, // Fmax index = 4
	                                              0.063, 0.125, 0.25, 0.5, 1, 0.0000, 0.0000, 0.0000, 0.0000, // Fmax index = 5
	                                              0.039, 0.078, 0.156, 0.313, 0.625, 1.25, 0.0000, 0.0000, 0.0000,// Fmax index = 6

	                                              0.039, 0.078, 0.156, 0.313, 0.625, 1.25, 0.0000, 0.0000, 0.0000, // Fmax index = 7
	                                              0.078, 0.156, 0.313, 0.625, 1.25, 2.50, 0.0000, 0.0000, 0.0000, // Fmax index = 8
	                                              0.125, 0.250, 0.500, 1, 2, 0.0000, 0.0000, 0.0000, 0.0000, 	// Fmax index = 9
	                                              0.195, 0.391, 0.781, 1.563, 3.125, 0.0000, 0.0000, 0.0000, 0.0000, 	// Fmax index = 10
	                                              0.391, 0.781, 1.563, 3.125, 0.0000, 0.0000, 0.0000, 0.0000, 0.0000 	// Fmax index = 11
                                          };
        /// <summary>
        /// Same 12 x 9 layout as fres_arr: the entry at the same position is the sample count for
        /// that Fmax/Fres pair. Example: Fmax 500 is row 6, Fres 1.25 is column 5, which gives 1024
        /// samples.
        /// </summary>
        public static int[] samples_arr = {
                                              256, 0, 0, 0, 0, 0, 0, 0, 0,
                                              512, 256, 0, 0, 0, 0, 0, 0, 0,
                                              1024, 512, 256, 0, 0, 0, 0, 0, 0,
                                              2048, 1024, 512, 256, 0, 0, 0, 0, 0,
                                              4096, 2048, 1024, 512, 256, 0, 0, 0, 0,
                                              8192, 4096, 2048, 1024, 512, 0, 0, 0, 0,
                                              32768, 16384, 8192, 4096, 2048, 1024, 0, 0, 0,
                                              65536, 32768, 16384, 8192, 4096, 2048, 0, 0, 0,
                                              65536, 32768, 16384, 8192, 4096, 2048, 0, 0, 0,
                                              65536, 32768, 16384, 8192, 4096, 0, 0, 0, 0,
                                              65536, 32768, 16384, 8192, 4096, 0, 0, 0, 0,
                                              65536, 32768, 16384, 8192, 0, 0, 0, 0, 0
                                          };

        /// <summary>
        /// Current Fmax
        /// </summary>
        private static int _fmax = 500;

        /// <summary>
        /// Current Fres
        /// </summary>
        private static double _fres = 1.25;

        /// <summary>
        /// Number of samples for current fmax and fres
        /// </summary>
        private static int _samples = 512;

        /// <summary>
        /// Reading period for current fmax and fres
        /// </summary>
        private static int _time = 1000;

        /// <summary>
        /// Sets parameters according to specified Fmax and Fres
        /// </summary>
        public static void SetParameter(int fmax, double fres)
        {
            // The requested values are stored even if no table entry matches them.
            _fmax = fmax;
            _fres = fres;

            // fmax must be an exact entry of fmax_arr, because the row of both tables is found
            // from this index.
            int i, index = System.Array.IndexOf(fmax_arr, _fmax);

            // Cleared first, so a Fres not listed for this Fmax leaves Samples and TimePeriod at
            // 0.
            _samples = 0;

            for (i = index * 9; i < (index * 9) + 9; i++)
            {
                if (fres_arr[i] == 0)
                    break;
                // The match uses a 0.0001 tolerance because the table holds rounded doubles.
                // 0.3125 does not match the stored 0.313.
                if (System.Math.Abs(fres_arr[i] - _fres) <= 0.0001)
                {
                    _samples = samples_arr[i];
                    break;
                }
            }
            // Example: Fmax 500 (rate 1280) with Fres 1.25 (1024 samples) gives 1024 * 1000 / 1280
            // = 800 ms. Integer division truncates any remainder.
            _time = _samples * 1000 / rate_arr[index];
        }

        /// <summary>
        /// Gets available Fres values according to specified Fmax
        /// </summary>
        public static List<double> GetFresList(int fmax)
        {
            // Returns the Fres options of this Fmax row in table order, stopping at the first 0
            // entry.
            int index = System.Array.IndexOf(fmax_arr, fmax);

            List<double> L = new List<double>();
            for (int i = index * 9; (fres_arr[i] != 0) && (i < (index + 1) * 9); i++)
            {
                L.Add(fres_arr[i]);
            }
            return L;
        }

        /// <summary>
        /// Number of samples for current fmax and fres
        /// </summary>
        public static int Samples
        {
            get
            {
                return _samples;
            }
        }

        /// <summary>
        /// Reading period for current fmax and fres
        /// </summary>
        public static int TimePeriod
        {
            get
            {
                return _time;
            }
        }
    }

    /// <summary>
    /// This class contains sensor's firmware identifiers
    /// </summary>
    public static class FirmwareId
    {

        /// <summary>
        /// Compared with the high byte of the SYS_INFO register, which ReadSensorFirmwareIdAndRev
        /// stores as the current firmware id.
        /// </summary>
        public static readonly int TriVibeSensor = 3;
        public static readonly int TwinProxSensor = 14;
        public static readonly int AirVibeSensor = 42;
        public static readonly int Unknown = 0; // no firmware id read (003's client)

    }
}

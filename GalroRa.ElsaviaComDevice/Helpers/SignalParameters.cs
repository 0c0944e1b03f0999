/*
 * Plain settable container for one signal's amplitude, base, phase and frequency values.
 */
namespace GalroRa.ElsaviaComDevice.Helpers
{
    public class SignalParameters
    {
        public double Amplitude { get; set; }
        public double Base { get; set; }
        public double Phase { get; set; }
        public double Frequency { get; set; }
    }
}

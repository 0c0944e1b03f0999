/*
 * Enumerations naming the signal quantities and the chart views built from them.
 */
namespace GalroRa.ElsaviaComClient.Helpers
{
    public enum SignalCharacteristic
    {
        RawData = 0,
        Accelaration = 1,
        Velocity = 2,
        Displacement = 3,
    }

    /// <summary>
    /// Values run in triples, raw, FFT and IFFT, for acceleration, velocity and then displacement.
    /// </summary>
    public enum AlgoChartType
    {
        AccelRaw = 0,
        AccelFFT = 1,
        AccelIFFT = 2,
        VelocityRaw = 3,
        VelocityFFT = 4,
        VelocityIFFT = 5,
        DisplacementRaw = 6,
        DisplacementFFT = 7,
        DisplacementIFFT = 8
    }
}

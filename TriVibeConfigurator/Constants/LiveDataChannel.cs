namespace TriVibeConfigurator.Constants
{
    /// <summary>
    /// Channels of the live data read from the TriVibe board.
    /// </summary>
    public enum LiveDataChannel
    {
        /// <summary>
        /// Unknown is 0, so a default-initialised channel reads as Unknown.
        /// </summary>
        Unknown,
        Temperature,
        AccelerationA1,
        AccelerationA2,
        AccelerationA3,
        VelocityA1,
        VelocityA2,
        VelocityA3,
        DisplacementA1,
        DisplacementA2,
        DisplacementA3
    }
}

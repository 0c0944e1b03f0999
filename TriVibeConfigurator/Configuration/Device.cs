namespace TriVibeConfigurator.Configuration
{
    /// <summary>
    /// Device a firmware update or serial number goes to (stored by name in Config.xml).
    /// </summary>
    public enum Device
    {
        /// <summary>
        /// Stored by name in Config.xml, so renaming a member makes older files fail to load and
        /// fall back to defaults.
        /// </summary>
        TriVibe,
        ElsaviaDbSensor
    }
}

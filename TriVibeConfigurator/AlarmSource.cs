namespace TriVibeConfigurator
{
    /// <summary>
    /// Source of an alarm. The number is what the sensor's alarm block holds in its "axis" register
    /// (0 = disabled, 1..3 = axis, 4 = temperature).
    /// </summary>
    public enum AlarmSource
    {
        /// <summary>
        /// -1 is not a register value. Config.IsAlarmConditionValid and Config.GetLimitValue return
        /// early on it, before any alarm lookup.
        /// </summary>
        None = -1,
        Disabled = 0,
        Axis1 = 1,
        Axis2 = 2,
        Axis3 = 3,
        Temperature = 4,

        // The internal fault condition has no alarm block of its own: it is handled as None.
        General = None
    }

    /// <summary>
    /// Limit of an alarm block that an alarm condition watches.
    /// </summary>
    public enum AlarmLimit
    {
        NotDefined,
        Low,
        High,
        HighHigh,
        Hysteresis
    }
}

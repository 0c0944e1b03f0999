namespace TriVibeConfigurator.Constants
{
    /// <summary>
    /// Alarm types as the sensor's alarm block "type" register, the alarm type combo boxes and
    /// AlarmConditionItem.AlarmType number them.
    /// </summary>
    public static class AlarmType
    {
        public const int None = 0;
        public const int Disabled = 0;
        public const int Velocity = 1;
        public const int Acceleration = 2;
        /// <summary>
        /// Temperature is 4, not 3. The temperature combo's index 1 becomes 4 in
        /// FormAlarmInfo.SaveLimitValuesToCfg.
        /// </summary>
        public const int Temperature = 4;
    }
}

namespace TriVibeConfigurator
{
    /// <summary>
    /// Settings of one TriVibe relay: startup delay (s) and the mask of alarm conditions (AlarmConditionItem.BitMask)
    /// that switch it.
    /// </summary>
    public class RelayConfig
    {
        public const int Relay1 = 0;
        public const int Relay2 = 1;

        /// <summary>
        /// A new relay starts with a one-second delay and no alarm conditions (mask 0).
        /// </summary>
        public int StartupDelay = 1;
        public ulong AlarmCondition;
    }
}

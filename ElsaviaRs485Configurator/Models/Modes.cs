namespace ElsaviaRs485Configurator.Models
{
    // Режимы работы датчика, как их называет FormMain (те же значения, что и SensorMode).
    public static class Modes
    {
        /// <summary>
        /// These are aliases, so changing a SensorMode value changes them too.
        /// </summary>
        public const int ELSAVIA_VIBRO_MODE = SensorMode.Vibration;
        public const int ELSAVIA_IMPACT_MODE = SensorMode.Impact;
        public const int ELSAVIA_DETONATION_MODE = SensorMode.Detonation;
    }
}

/*
 * Integer code sets for alarm kinds and signal axes, plus the settings record for one alarm: a
 * kind code, an axis code, a deadband and low, high and high-high limits. SensorConfig holds one
 * such record each for temperature, the three axes and detonation.
 */
namespace ElsaviaRs485Configurator.Models
{
    // Типы тревог
    public static class AlarmType
    {
        /// <summary>
        /// Zero is also the default of AlarmConfig.Type, so a new record starts with no alarm kind
        /// set.
        /// </summary>
        public static int ELSAVIA_ALARM_NOT_SET = 0;
        public static int ELSAVIA_ALARM_VELOCITY = 1,
                          ELSAVIA_ALARM_ACCELERATION = 2,
                          ELSAVIA_ALARM_DISPLACEMENT = 3,
                          ELSAVIA_ALARM_TEMPERATURE = 4,
                          ELSAVIA_ALARM_TYPE_ALERT = 5,
                          ELSAVIA_ALARM_TYPE_DANGER = 6,
                          ELSAVIA_ALARM_TYPE_DETONATION = 7;
    };

    // Оси сигналов
    public static class AlarmAxis
    {
        /// <summary>
        /// Zero is also the default of AlarmConfig.Axis.
        /// </summary>
        public static int ELSAVIA_ALARM_AXIS_IDLE = 0,
                          ELSAVIA_ALARM_AXIS_1 = 1,
                          ELSAVIA_ALARM_AXIS_2 = 2,
                          ELSAVIA_ALARM_AXIS_3 = 3,
                          ELSAVIA_ALARM_AXIS_T = 4,

                          ELSAVIA_ALARM_AXIS_IT = 5,
                          ELSAVIA_ALARM_AXIS_IC = 6,

                          ELSAVIA_ALARM_AXIS_1_D = 7,
                          ELSAVIA_ALARM_AXIS_2_D = 8,
                          ELSAVIA_ALARM_AXIS_3_D = 9,

                          ELSAVIA_ALARM_AXIS_IT_A1 = 10,
                          ELSAVIA_ALARM_AXIS_IT_A2 = 11,
                          ELSAVIA_ALARM_AXIS_IT_A3 = 12,

                          ELSAVIA_ALARM_AXIS_IC_A1 = 13,
                          ELSAVIA_ALARM_AXIS_IC_A2 = 14,
                          ELSAVIA_ALARM_AXIS_IC_A3 = 15;
    };

    public class AlarmConfig
    {
        public int Type;
        public int Axis;

        public float Deadband;

        /// <summary>
        /// Limits default to ±100000, the same magnitude as SensorConfig's default alert and danger
        /// thresholds; Deadband defaults to zero.
        /// </summary>
        public float Low = -100000;
        public float High = 100000;
        public float HighHigh = 100000;
    }
}

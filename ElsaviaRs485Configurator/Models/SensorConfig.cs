namespace ElsaviaRs485Configurator.Models
{
    // Режим работы датчика
    public static class SensorMode
    {
        /// <summary>
        /// Nonzero modes are single distinct bits: 1, 2, 4 and 8.
        /// </summary>
        public const int Undefined = 0; // Не определен.
        public const int Vibration = 1; // Вибрация.
        public const int Impact = 2; // Удар.
        public const int Detonation = 0x004; // Детонация.
        public const int ExtendedImpact = 0x008; // Удар с расширением.
    }

    public class SensorConfig
    {
        public int Mode = SensorMode.Vibration; // Режим работы.
        /// <summary>
        /// The default passband is 1.5 Hz to 2000 Hz.
        /// </summary>
        public float LowPassFilter = 2000; // Верхняя граница полосового фильтра, Гц.
        public float HighPassFilter = 1.5f; // Нижняя граница полосового фильтра, Гц.
        /// <summary>
        /// 960 rpm is 16 revolutions per second (960 / 60).
        /// </summary>
        public int MachineSpeed = 960; // Скорость вращения вала, об/мин.
        public float AlertThreshold = 100000; // Порог предупреждения, мм/с.
        public float DangerThreshold = 100000;// Порог опасности, мм/с.

        /// <summary>
        /// Each alarm block is created along with the sensor config, so none is null unless
        /// replaced.
        /// </summary>
        public AlarmConfig Temperature = new AlarmConfig(); // Опрос и оповещение об опасной температуре.
        public AlarmConfig Axis1 = new AlarmConfig();       // Опрос и оповещение об опасной вибрации по оси 1.
        public AlarmConfig Axis2 = new AlarmConfig();       // Опрос и оповещение об опасной вибрации по оси 2.
        public AlarmConfig Axis3 = new AlarmConfig();       // Опрос и оповещение об опасной вибрации по оси 3.
        public AlarmConfig Detonation = new AlarmConfig();  // Опрос и оповещение о детонации в цилиндре.

        public int TripDelay;  // Задержка срабатывания, мс.
    }
}

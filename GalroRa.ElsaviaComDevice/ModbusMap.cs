using System.Linq;

namespace GalroRa.ElsaviaComDevice
{
    /// <summary>
    /// Holds register addresses, command codes and bit positions as static readonly rather than
    /// const. They are read at run time, so they cannot serve as switch case labels.
    /// </summary>
    public static class ModbusMap
    {

        /// <summary>
        /// Addresses are written as 40000 plus the register number, so this one is 40001.
        /// </summary>
        public static readonly int ELSAVIA_MBMAP_REG_SYS_INFO = (40000 + 1);
        // read-only system info
        // bits  0.. 3 - channels count
        // bits  4.. 7 - sensors type
        // bits  8..11 - reserved
        // bits 12..16 - board type

        //AIRVIBE GLOBALS

        public static readonly int AIRVIBE_MBMAP_REG_SOFTWARE_REVISION = (41000 + 100);
        public static readonly int AIRVIBE_MBMAP_REG_SOFTWARE_BUILD = (41000 + 101);
        public static readonly int AIRVIBE_MBMAP_REG_ACC_LEVEL = (41000 + 102);
        public static readonly int AIRVIBE_MBMAP_REG_HARDWARE_FILTER = (41000 + 103);

        //=============================================================================
        public static readonly int ELSAVIA_MBMAP_REG_SYS_CONTROL = (40000 + 2);

        //! KTS2412MB AU0399B
        public static readonly int ELSAVIA_SYS_CONTROL_IDLE = 0x0000;
        public static readonly int ELSAVIA_SYS_CONTROL_RESET = 0x0001; // reset module
        public static readonly int ELSAVIA_SYS_CONTROL_CLEAR_ALARMS = 0x0002; // clear alarms
        public static readonly int ELSAVIA_SYS_CONTROL_LOAD_DATA = 0x0003; // load all data from EEPROM
        public static readonly int ELSAVIA_SYS_CONTROL_IO_INIT = 0x0004; // initialize ethernet hw layer
        /// <summary>
        /// These codes are written to ELSAVIA_MBMAP_REG_SYS_CONTROL.
        /// </summary>
        public static readonly int ELSAVIA_SYS_CONTROL_UNLOCK_ALL_REGISTERS = 0x306E; // unlock all registers ( 12398 )
        public static readonly int ELSAVIA_SYS_CONTROL_ERASE_EEPROM = 0x30A2; //! erase EEPROM (12450)

        /// <summary>
        /// Each unlock code has a save code one higher. The same holds for the config
        /// (0xB1F3/0xB1F4) and alarm (0xA45A/0xA45B) pairs.
        /// </summary>
        public static readonly int ELSAVIA_SYS_CONTROL_UNLOCK_CALIBRATION = 0x6000; //! разрешить запись в память типов датчиков
        public static readonly int ELSAVIA_SYS_CONTROL_SAVE_CALIBRATION = 0x6001; //! сохранить типы датчиков

        /// <summary>
        /// This code and those below it are above short.MaxValue. They fit a 16-bit register only
        /// as unsigned values, and converting them to short wraps them to negative numbers.
        /// </summary>
        public static readonly int ELSAVIA_SYS_CONTROL_UNLOCK_CONFIG_REGISTERS = 0xB1F3; //! разрешить запись конфигурационных регистров
        public static readonly int ELSAVIA_SYS_CONTROL_SAVE_CONFIG_REGISTERS = 0xB1F4; //! сохранить конфигурационные регистры

        public static readonly int ELSAVIA_SYS_CONTROL_UNLOCK_ALARMS_REGS = 0xA45A; //! разрешить запись регистров уставок тревоги (42074)
        public static readonly int ELSAVIA_SYS_CONTROL_SAVE_ALARMS_REGS = 0xA45B; //! сохранить регистры уставок тревоги  (42075)

        public static readonly int ELSAVIA_SYS_CONTROL_RESTART_FIRMWARE = 0xD903; //! перезагрузка прошивки модуля (55555)
        public static readonly int ELSAVIA_SYS_CONTROL_SDRAM_INIT = 0xEA66; //! выполнить тест памяти и configure DDR delay
        public static readonly int ELSAVIA_SYS_CONTROL_SAVE_DATA = 0xEA67; //! сохранить конфигорационную информацию
        public static readonly int ELSAVIA_SYS_CONTROL_READ_DDR_DELAY = 0xEA68; // прочитать DDR delay 
        public static readonly int ELSAVIA_SYS_CONTROL_WRITE_DDR_DELAY = 0xEA69; // записать прочитанное DDR delay 




        //=============================================================================
        public static readonly int ELSAVIA_MBMAP_REG_SYS_STATUS = (40000 + 3);
        //  read-only system status
        //  bits  0.. 3 - last command processing status
        //  bits  4.. 7 - common hardware status
        //  bits  8..11 - common alarm status
        //  bits 12..15 - common initialization status
        public static readonly int ELSAVIA_SYS_STATE_IDLE = 0x00;
        /// <summary>
        /// These states sit in bits 0..3 of the system status register. Compare them after masking
        /// with 0x0F, because the higher bits carry hardware, alarm and init flags.
        /// </summary>
        public static readonly int ELSAVIA_SYS_STATE_DONE = 0x01;
        public static readonly int ELSAVIA_SYS_STATE_INPROGRESS = 0x02;
        public static readonly int ELSAVIA_SYS_STATE_ERROR = 0x03;

        public static readonly int ELSAVIA_MBMAP_REG_SYS_MODE = (40000 + 15);
        //  System operating mode
        //      0 - single capturing mode
        //      1 - continuous data for transferring mode
        //      6 - Self test
        //      7 - LoadData

        public static readonly int ELSAVIA_MBMAP_SEQURITY_REGISTER = (40000 + 299);
        //*  Registers for capturing control

        public static readonly int ELSAVIA_MBMAP_REG_CAPTURE_TIME = (40000 + 36);
        /// <summary>
        /// The capture size is split across two 16-bit words, so the value is (high &lt;&lt; 16) |
        /// low. For example, high 1 and low 0 gives 65536.
        /// </summary>
        public static readonly int ELSAVIA_MBMAP_REG_CAPTURE_SIZE_HIGH = (40000 + 37);
        public static readonly int ELSAVIA_MBMAP_REG_CAPTURE_SIZE_LOW = (40000 + 38);
        public static readonly int ELSAVIA_MBMAP_REG_TEMPERATURE = (40000 + 32);
        public static readonly int ELSAVIA_MBMAP_REG_AXIS_NUMBER = (40000 + 33);

        public static readonly int ELSAVIA_MBMAP_REG_CONTROL_CAPTURE = (40000 + 34);
        // write register for capturing control
        // if(value)
        // {
        //      if (value == 1) - start capturing
        //          { enert capturing set }

        public static readonly int ELSAVIA_MBMAP_REG_STATUS_CAPTURE = (40000 + 35);
        // read register for capturing status
        // bits 0.. 1 - capturing system state
        //      0 - idle
        //      1 - done
        //      2 - in progress
        //
        // bit  8 - data in regs is ready
        // }

        public static readonly int ELSAVIA_MBMAP_REG_DATA_OFFSET = (40000 + 50);

        //*  Registers for capturing data transfering
        //*  The tranfering mode is enabled by writing to the register (40019 or 40034) any value
        //*  The transfering disabled by writing zero
        //*
        //* if capturing data transfering mode is enabled hardware relocates captured data
        //* to regiters started with 40051 out of 122 max
        //* the data is arranged in the following way
        //*  |  acc  |  acc axis  | wf0 sample low word |   wf0 sample high word  | wf1 sample low word |   wf1 sample high word | ...........
        //*
        //* To get valid data wait untill an appropriate bit will be zero in the register 40035
        //*
        //* offset for this data relative to this data captured
        //* by the firmware module depends on reset type (full or quick - no firmware gathering done after quick reset)
        //* offset is expect in each read (0 - not expired (not captured due to a reset) other value - the data is ready)
        public static readonly int ELSAVIA_MBMAP_REG_DATA = (40000 + 51);
        /// <summary>
        /// This is a count, not an address. Starting at 40051, the data window ends at 40051 + 122
        /// - 1 = 40172. The count also stays within the 125 registers one Modbus read may return.
        /// </summary>
        public static readonly int ELSAVIA_MBMAP_REG_DATA_COUNT = 122; // максимальный размер данных
        /// <summary>
        /// Writing this value to ELSAVIA_MBMAP_REG_CONTROL_CAPTURE starts capturing.
        /// </summary>
        public static readonly int ELSAVIA_MBMAP_START_CAPTURE = 1;
        public static readonly int ELSAVIA_MBMAP_CAPTURING_IDLE = 0;
        /// <summary>
        /// These states occupy only bits 0..1 of the capture status register, while bit 8 flags
        /// ready data. Mask with 0x03 before comparing, or a set ready bit hides the state.
        /// </summary>
        public static readonly int ELSAVIA_MBMAP_CAPTURING_DONE = 1;
        public static readonly int ELSAVIA_MBMAP_CAPTURING_INPROGRESS = 2;

        //  Registers for capturing control by size (in samples for each channel) VTBT32/VTBF36

        public static readonly int ELSAVIA_MBMAP_REG_DATA_ADDR_HIGH = (40000 + 19);
        /// <summary>
        /// This pairs with ADDR_HIGH above and is combined the same way: (high &lt;&lt; 16) | low.
        /// </summary>
        public static readonly int ELSAVIA_MBMAP_REG_DATA_ADDR_LOW = (40000 + 20);

        //  filter settings
        public static readonly int ELSAVIA_MBMAP_REG_FILTER_VALUES = (40000 + 376);
        public static readonly int ELSAVIA_MAX_TRANSDUCERS = 4;

        //  Transducers type
        public static readonly int ELSAVIA_MBMAP_A1S1_SENS_HIGH = (40000 + 300);
        /// <summary>
        /// Each transducer's sensitivity takes a high and a low word, giving six pairs over
        /// 40300..40311.
        /// </summary>
        public static readonly int ELSAVIA_MBMAP_A1S1_SENS_LOW = (40000 + 301);
        public static readonly int ELSAVIA_MBMAP_A2S1_SENS_HIGH = (40000 + 302);
        public static readonly int ELSAVIA_MBMAP_A2S1_SENS_LOW = (40000 + 303);
        public static readonly int ELSAVIA_MBMAP_A3S1_SENS_HIGH = (40000 + 304);
        public static readonly int ELSAVIA_MBMAP_A3S1_SENS_LOW = (40000 + 305);
        public static readonly int ELSAVIA_MBMAP_A1S2_SENS_HIGH = (40000 + 306);
        public static readonly int ELSAVIA_MBMAP_A1S2_SENS_LOW = (40000 + 307);
        public static readonly int ELSAVIA_MBMAP_A2S2_SENS_HIGH = (40000 + 308);
        public static readonly int ELSAVIA_MBMAP_A2S2_SENS_LOW = (40000 + 309);
        public static readonly int ELSAVIA_MBMAP_A3S2_SENS_HIGH = (40000 + 310);
        public static readonly int ELSAVIA_MBMAP_A3S2_SENS_LOW = (40000 + 311);

        //  Calculated zero level for selected transducer (axis and sensor number)
        public static readonly int ELSAVIA_MBMAP_A1S1_ZERO_LEVEL = (40000 + 353);
        /// <summary>
        /// Each zero level is one register, ordered A1S1..A3S2 like the sensitivities, so
        /// 40353..40358.
        /// </summary>
        public static readonly int ELSAVIA_MBMAP_A2S1_ZERO_LEVEL = (40000 + 354);
        public static readonly int ELSAVIA_MBMAP_A3S1_ZERO_LEVEL = (40000 + 355);
        public static readonly int ELSAVIA_MBMAP_A1S2_ZERO_LEVEL = (40000 + 356);
        public static readonly int ELSAVIA_MBMAP_A2S2_ZERO_LEVEL = (40000 + 357);
        public static readonly int ELSAVIA_MBMAP_A3S2_ZERO_LEVEL = (40000 + 358);

        // Capturing mode - buffer 1
        public static readonly int ELSAVIA_MBMAP_BUFFER1_SECONDS_REGISTER = (40000 + 359);
        public static readonly int ELSAVIA_MBMAP_BUFFER1_FFT_POINTS_REGISTER = (40000 + 360);
        public static readonly int ELSAVIA_MBMAP_BUFFER1_FILTER_TYPE_REGISTER = (40000 + 361);
        public static readonly int ELSAVIA_MBMAP_BUFFER_HIGHPASS_FILTER = 0;
        public static readonly int ELSAVIA_MBMAP_BUFFER_LOWPASS_FILTER = 1;
        public static readonly int ELSAVIA_MBMAP_BUFFER1_MODE_REGISTER = (40000 + 362);
        /// <summary>
        /// These are bit positions inside the mode register, not masks. The mask is 1 &lt;&lt; n,
        /// so AXIS_PROCESS_BIT gives 0x02.
        /// </summary>
        public static readonly int ELSAVIA_MBMAP_BUFFER_PROCESS_BIT = 0;
        public static readonly int ELSAVIA_MBMAP_AXIS_PROCESS_BIT = 1;

        // Capturing mode - buffer 2
        public static readonly int ELSAVIA_MBMAP_BUFFER2_SECONDS_REGISTER = (40000 + 363);
        /// <summary>
        /// The buffer 2 registers mirror buffer 1 at an offset of four, for example 40359 maps to
        /// 40363.
        /// </summary>
        public static readonly int ELSAVIA_MBMAP_BUFFER2_FFT_POINTS_REGISTER = (40000 + 364);
        public static readonly int ELSAVIA_MBMAP_BUFFER2_FILTER_TYPE_REGISTER = (40000 + 365);
        public static readonly int ELSAVIA_MBMAP_BUFFER2_MODE_REGISTER = (40000 + 366);

        public static readonly int ELSAVIA_MBMAP_BOARD_TYPE_REGISTER = (40000 + 367);

        // scaling
        public static readonly int ELSAVIA_SPROTO_ALERT_THRESHOLD = (40000 + 369);
        public static readonly int ELSAVIA_SPROTO_DANGER_THRESHOLD = (40000 + 371);
        public static readonly int ELSAVIA_SPROTO_MACHINE_SPEED = (40000 + 373);

        //! KTS2412MB AUO399B
        public static readonly int ELSAVIA_SPROTO_REG_CFG_SYS_MODE = (40000 + 374);

        // алармы
        // Trip Delay Registers
        public static readonly int ELSAVIA_SPROTO_REG_ALARMS_TRIP_DELAY = (40000 + 312);
        // Alarm Channel information registers
        public static readonly int ELSAVIA_SPROTO_REG_ALARM1_AXIS =
            (40000 + 313);
        /// <summary>
        /// Evaluates to 2 * 4 + 4 / 2 = 10, so the alarm info block spans 40313..40322. Static
        /// initializers run in textual order, so ELSAVIA_MAX_TRANSDUCERS must stay declared above
        /// this line; moved below, it would still read 0 here and give 0. The division is integer,
        /// so an odd transducer count would drop the half.
        /// </summary>
        public static readonly int ELSAVIA_SPROTO_ALARM_INFO_REGS_COUNT =
            (2 * ELSAVIA_MAX_TRANSDUCERS + ELSAVIA_MAX_TRANSDUCERS / 2);

        //    registers with configuration perameters
        public static readonly int ELSAVIA_SPROTO_ALGORITHM_REGISTER =
            (40000 + 382);
        // C1%C2 Group Algorithm bits
        public static readonly int ELSAVIA_SPROTO_ALGORITHM_BIT = 0;
        /// <summary>
        /// These are bit positions in the algorithm register. SENSOR2_HANNING_WINDOW_BIT 6
        /// corresponds to mask 0x40.
        /// </summary>
        public static readonly int ELSAVIA_SPROTO_SENSOR1_NORMALIZE_BIT = 1;
        public static readonly int ELSAVIA_SPROTO_SENSOR1_NORMALIZED_DATA_BIT = 2;
        public static readonly int ELSAVIA_SPROTO_SENSOR2_NORMALIZE_BIT = 3;
        public static readonly int ELSAVIA_SPROTO_SENSOR2_NORMALIZED_DATA_BIT = 4;
        public static readonly int ELSAVIA_SPROTO_SENSOR1_HANNING_WINDOW_BIT = 5;
        public static readonly int ELSAVIA_SPROTO_SENSOR2_HANNING_WINDOW_BIT = 6;

        //! KTS22412MB AUO399B
        //! регистр, отражающий  полный сброс -8 сброс за счет вачдог и т.д. 
        public static readonly int ELSAVIA_SPROTO_REG_SYS_STATE2 = (40000 + 5);

        //! KTS2420MB AUO399F счетчик сбросов системы
        public static readonly int ELSAVIA_SPROTO_REG_RESET_COUNTER = (40000 + 391);
        //! KTS2420MB AUO399G источник сброса
        public static readonly int ELSAVIA_SPROTO_REG_RESET_SOURCE = (40000 + 392);

        /// <summary>
        /// KTS2860MB ELSAVIA-F36 AUN399C 
        /// </summary>
        public static readonly int ELSAVIA_SPROTO_REG_DDR_REINIT = (40000 + 13);


        /// <summary>
        /// KTS2860MB ELSAVIA-F36 AUN399C 
        /// </summary>
        public static readonly int ELSAVIA_SPROTO_REG_MINUTES_SINCE_POWER_ON = (40000 + 6); // таймер от последнего power up - минуты

        /// <summary>
        /// KTS2860MB ELSAVIA-F36 AUN399C 
        /// </summary>
        public static readonly int ELSAVIA_SPROTO_REG_HOURS_SINCE_POWER_ON = (40000 + 7); // таймер от последнего power up - часы

        /// <summary>
        /// KTS2860MB ELSAVIA-F36 AUN399C 
        /// </summary>
        public static readonly int ELSAVIA_SPROTO_REG_DAYS_SINCE_POWER_ON = (40000 + 8); // таймер от последнего power up - дни

        // используйте данный адрес бля считывания текущих температур датчиков
        public static readonly int ELSAVIA_MBMAP_HUIDL = (40000 + 27);
        public static readonly int ELSAVIA_MBMAP_LUIDL = (40000 + 28);
    }
}

/*
 * Names the Modbus holding-register numbers used with this device, along with the command codes,
 * status codes and bit positions that go with them. Addresses follow the 4xxxx holding-register
 * convention, where 40001 is register 1 as the trailing comments show, so the zero-based protocol
 * offset is one less. The types do not tie a value set to its register; only the names group them,
 * so callers pair them themselves.
 */
using System;

namespace JaldaDor
{
    /// <summary>
    /// Fields are static readonly rather than const, so they are read at run time and cannot serve
    /// as switch case labels or attribute arguments.
    /// </summary>
    public static class ModbusMap
    {

        public static readonly int SystemInfoAddress = 40001;       // 1
        public static readonly int SystemControlAddress = 40002;    // 2
        public static readonly int SystemControlIdle = 0;
        public static readonly int SystemControlReset = 1;
        /// <summary>
        /// 55555 and 65000 fit a 16-bit unsigned register but exceed Int16.MaxValue (32767); cast
        /// to a signed short they become -9981 and -536.
        /// </summary>
        public static readonly int SystemControlRunSetArp = 55555;
        public static readonly int SystemControlUnblockLoader = 65000; // 0xFDE8
        public static readonly int SystemStatusAddress = 40003;     // 3
        public static readonly int SystemStatusIdle = 0;
        public static readonly int SystemStatusDone = 1;
        public static readonly int SystemStatusInProgress = 2;
        public static readonly int SystemStatusError = 3;
        /// <summary>
        /// Same numbers as ELSAVIA_SPROTO_REG_ALARMS_TRIP_DELAY, ELSAVIA_SPROTO_REG_ALARM1_AXIS and
        /// ELSAVIA_SPROTO_ALARM_INFO_REGS_COUNT below, so both sets of names reach the same
        /// registers.
        /// </summary>
        public static readonly int AlarmTripDelayAddress = 40312;      // 312
        public static readonly int AlarmsInfoFirstAddress = 40313;     // 313
        /// <summary>
        /// Ten registers from 40313 cover 40313 to 40322, exactly the ALARM1 block below.
        /// </summary>
        public static readonly int AlarmsInfoRegsCount = 10;

        // -------------------------------------------------------------------------------------
        // Unit ID

        public static readonly int MODBUS_EQU_REGISTER                  = 40017;
        public static readonly int MODBUS_RTU_REGISTER                  = 40018;

        // -------------------------------------------------------------------------------------
        // Flash Reading

        public static readonly int MODBUS_HUIDH_REGISTER = 40033;
        public static readonly int MODBUS_LUIDH_REGISTER = 40034;
        public static readonly int MODBUS_HUIDMH_REGISTER = 40035;
        public static readonly int MODBUS_LUIDMH_REGISTER = 40036;
        public static readonly int MODBUS_HUIDML_REGISTER = 40037;
        public static readonly int MODBUS_LUIDML_REGISTER = 40038;
        public static readonly int MODBUS_HUIDL_REGISTER = 40039;
        public static readonly int MODBUS_LUIDL_REGISTER = 40040;
        /// <summary>
        /// The codes 1 to 9 that follow are named for this register. Register numbers 40041 to
        /// 40048 are also named further down as relay settings, so each has two names in this map.
        /// </summary>
        public static readonly int MODBUS_FLASH_CONTROL_REGISTER = 40041;

        public static readonly int MODBUS_READ_FLASH = 1;
        public static readonly int MODBUS_WRITE_FLASH = 2;
        public static readonly int MODBUS_READ_RAM = 3;
        public static readonly int MODBUS_WRITE_RAM = 4;
        public static readonly int MODBUS_ERASE_SECTOR = 5;
        public static readonly int MODBUS_CALCULATE_CRC = 6;
        public static readonly int MODBUS_GET_GEOMETRY = 7;
        public static readonly int MODBUS_RUN_USER_APPLICATION = 8;
        public static readonly int MODBUS_CALCULATE_DATA_CRC = 9;

        public static readonly int MODBUS_FLASH_STATUS_REGISTER = 40042;

        /// <summary>
        /// These codes have the same values as SystemStatusDone, SystemStatusInProgress and
        /// SystemStatusError.
        /// </summary>
        public static readonly int MODBUS_COMPLETE = 1;
        public static readonly int MODBUS_IN_PROGRESS = 2;
        public static readonly int MODBUS_ERROR = 3;

        /// <summary>
        /// Address and length each take two consecutive registers, 40043–40044 and 40045–40046.
        /// </summary>
        public static readonly int MODBUS_FLASH_HADDR_REGISTER = 40043;
        public static readonly int MODBUS_FLASH_LADDR_REGISTER = 40044;
        public static readonly int MODBUS_FLASH_HLEN_REGISTER = 40045;
        public static readonly int MODBUS_FLASH_LLEN_REGISTER = 40046;
        public static readonly int MODBUS_FLASH_DATA_REGISTER = 40047;
        /// <summary>
        /// 512 registers hold 1024 bytes; Modbus allows at most 125 registers per read and 123 per
        /// write, so this window needs several requests.
        /// </summary>
        public static readonly int MBREGS_RAW_DATA_SIZE = 512;
        /// <summary>
        /// The data window runs 40047 to 40558, and this lands right after it at 40047 + 512 =
        /// 40559; changing MBREGS_RAW_DATA_SIZE moves it too.
        /// </summary>
        public static readonly int MODBUS_FLASH_CRC_REGISTER = (ModbusMap.MODBUS_FLASH_DATA_REGISTER + ModbusMap.MBREGS_RAW_DATA_SIZE);

        // -------------------------------------------------------------------------------------
        // Buffer control

        public static readonly int MODBUS_BUFFER1_MODE_REGISTER = 40362;
        public static readonly int MODBUS_BUFFER2_MODE_REGISTER = 40366;

        /// <summary>
        /// BIT constants are bit positions and ON/OFF, STATIC/DYNAMIC are the masked values: ON 1
        /// is 1 &lt;&lt; 0, DYNAMIC 2 is 1 &lt;&lt; 1, so processing on with dynamic axes gives 1 |
        /// 2 = 3.
        /// </summary>
        public static readonly int MODBUS_BUFFER_PROCESS_BIT = 0;
        public static readonly int MODBUS_BUFFER_PROCESS_ON = 1;
        public static readonly int MODBUS_BUFFER_PROCESS_OFF = 0;

        public static readonly int MODBUS_AXIS_PROCESS_BIT = 1;
        public static readonly int MODBUS_AXIS_PROCESS_STATIC = 0;
        public static readonly int MODBUS_AXIS_PROCESS_DYNAMIC = 2;

        public static readonly int MODBUS_BUFFER1_FFT_POINTS_REGISTER = 40360;
        public static readonly int MODBUS_BUFFER1_SECONDS_REGISTER = 40359;
        /// <summary>
        /// Buffer 2 registers sit four above buffer 1: 40359 + 4 = 40363, filter type 40361 + 4 =
        /// 40365, mode 40362 + 4 = 40366.
        /// </summary>
        public static readonly int MODBUS_BUFFER2_SECONDS_REGISTER = 40363;

        public static readonly int MODBUS_BUFFER1_FILTER_TYPE_REGISTER = 40361;
        public static readonly int MODBUS_BUFFER2_FILTER_TYPE_REGISTER = 40365;

        public static readonly int MODBUS_BUFFER_HIGHPASS_FILTER = 0;
        public static readonly int MODBUS_BUFFER_LOWPASS_FILTER = 1;

        // -------------------------------------------------------------------------------------
        // Live data

        public static readonly int TemperatureAddress = 40032;      // 32

        public static readonly int LiveDataFirstAddress = 40173;    // 173
        /// <summary>
        /// Twelve registers from 40173 cover 40173 to 40184.
        /// </summary>
        public static readonly int LiveDataRegisterCount = 12;

        // -------------------------------------------------------------------------------------
        // Vibrotip SProto

        /************************************************************************************************/
        /* Sampled buffer filters control & machine speed settings and sensors mode (external, internal) */
        /************************************************************************************************/
        public static readonly int MODBUS_LOWPASS_FILTER_REGISTER = 40376;
        public static readonly int MODBUS_HIGHPASS_FILTER_REGISTER = 40377;

        /********************************/
        /* Axes alerts/danger threshold */
        /********************************/
        public static readonly int ELSAVIA_SPROTO_ALERT_THRESHOLD = 40369;                     // 369
        public static readonly int ELSAVIA_SPROTO_DANGER_THRESHOLD = 40371;                    // 371

        /***************************/
        /* Axis machine speed      */
        /***************************/
        public static readonly int ELSAVIA_SPROTO_MACHINE_SPEED = 40373;            // 373

        /***************************/
        /* Axis sensor mode        */
        /***************************/
        public static readonly int ELSAVIA_SPROTO_SENSOR_MODE = 40374;             // 374

        /********************************/
        /* Alarms trip delay setting    */
        /********************************/
        public static readonly int ELSAVIA_SPROTO_REG_ALARMS_TRIP_DELAY = 40312;

        /* Alarm1 register */
        public static readonly int ELSAVIA_SPROTO_REG_ALARM1_AXIS = 40313;
        public static readonly int ELSAVIA_SPROTO_REG_ALARM1_TYPE = 40314;
        /// <summary>
        /// Each level takes an LW then an HW register, so low, high, high-high and deadband fill
        /// four pairs after the axis and type registers.
        /// </summary>
        public static readonly int ELSAVIA_SPROTO_REG_ALARM1_LOW_LW = 40315;
        public static readonly int ELSAVIA_SPROTO_REG_ALARM1_LOW_HW = 40316;
        public static readonly int ELSAVIA_SPROTO_REG_ALARM1_HIGH_LW = 40317;
        public static readonly int ELSAVIA_SPROTO_REG_ALARM1_HIGH_HW = 40318;
        public static readonly int ELSAVIA_SPROTO_REG_ALARM1_HIGHHIGH_LW = 40319;
        public static readonly int ELSAVIA_SPROTO_REG_ALARM1_HIGHHIGH_HW = 40320;
        public static readonly int ELSAVIA_SPROTO_REG_ALARM1_DEADBAND_LW = 40321;
        public static readonly int ELSAVIA_SPROTO_REG_ALARM1_DEADBAND_HW = 40322;

        public static readonly int ELSAVIA_SPROTO_ALARM_INFO_REGS_COUNT = 10;           // 0x000A

        // -------------------------------------------------------------------------------------
        // Settings

        public static readonly int UnlockRegistersValue = 45555;                  // 5555
        /// <summary>
        /// Each Save value is its Unlock value plus one: 45555 to 45556 and 42074 to 42075.
        /// </summary>
        public static readonly int SaveRegistersValue = 45556;                    // 5556

        public static readonly int UnlockAlarmRegistersValue = 42074;             // 2074
        public static readonly int SaveAlarmRegistersValue = 42075;               // 2075

        // -------------------------------------------------------------------------------------   
        public static readonly int SystemState1Address = 40004;
        public static readonly int SystemState2Address = 40005;
        /// <summary>
        /// These are bit positions, so a flag is tested with value &amp; (1 &lt;&lt; bit); for
        /// AdcErrorBit that mask is 1 &lt;&lt; 2 = 4.
        /// </summary>
        public static readonly int PowerErrorBit = 0;
        public static readonly int AdcErrorBit = 2;
        public static readonly int NvmErrorbit = 3;

        public static readonly int MasterTimeoutAddress = 40013;
        public static readonly int LastSystemErrorAddress = 40014;
        public static readonly int SystemModeAddress = 40015;
        public static readonly int CollectModeBit = 0;
        public static readonly int ImpactModeBit = 1;

        public static readonly int AdcStatusAddress = 40019;
        public static readonly int MadccrError = 1;

        /// <summary>
        /// Relay 1 uses 40041 to 40044 and relay 2 the next four, 40045 to 40048, in the same
        /// order: startup delay, trip delay, then the condition map's high and low word.
        /// </summary>
        public static readonly int StartupDelayRelay1Address = 40041;
        public static readonly int TripDelayRelay1Address = 40042;
        /// <summary>
        /// The high word is at the lower address, so the full map is (high &lt;&lt; 16) | low.
        /// </summary>
        public static readonly int AlarmConditionRelay1Map_HighWord = 40043;
        public static readonly int AlarmConditionRelay1Map_LowWord = 40044;

        public static readonly int StartupDelayRelay2Address = 40045;
        public static readonly int TripDelayRelay2Address = 40046;
        public static readonly int AlarmConditionRelay2Map_HighWord = 40047;
        public static readonly int AlarmConditionRelay2Map_LowWord = 40048;

        public static readonly int MODBUS_MODE_CONFIG_REGISTER = 40050;
        /// <summary>
        /// Bit 0 of the mode config register: ENABLE 1 sets it, DISABLE 0 clears it.
        /// </summary>
        public static readonly int MODBUS_CURRENT_LOOP_ENABLE_BIT = 0;
        public static readonly int MODBUS_CURRENT_LOOP_ENABLE  = 1;
        public static readonly int MODBUS_CURRENT_LOOP_DISABLE = 0;
        public static readonly int Level20mAAddress = 40051;          // float (ABCD) 40051-40052: 20mA full scale; the address is not known from the repo, first free pair after 40050

        /// <summary>
        /// Each quantity uses three levels of three axes, position = base + level × 3 + (axis − 1)
        /// with low 0, high 1, high-high 2; Axis2VelocityHighBit = 9 + 1 × 3 + 1 = 13.
        /// </summary>
        public static readonly int Axis1AccelerationLowBit = 0;
        public static readonly int Axis2AccelerationLowBit = 1;
        public static readonly int Axis3AccelerationLowBit = 2;
        public static readonly int Axis1AccelerationHighBit = 3;
        public static readonly int Axis2AccelerationHighBit = 4;
        public static readonly int Axis3AccelerationHighBit = 5;
        public static readonly int Axis1AccelerationHighHighBit = 6;
        public static readonly int Axis2AccelerationHighHighBit = 7;
        public static readonly int Axis3AccelerationHighHighBit = 8;

        public static readonly int Axis1VelocityLowBit = 9;
        public static readonly int Axis2VelocityLowBit = 10;
        public static readonly int Axis3VelocityLowBit = 11;
        public static readonly int Axis1VelocityHighBit = 12;
        public static readonly int Axis2VelocityHighBit = 13;
        public static readonly int Axis3VelocityHighBit = 14;
        public static readonly int Axis1VelocityHighHighBit = 15;
        public static readonly int Axis2VelocityHighHighBit = 16;
        public static readonly int Axis3VelocityHighHighBit = 17;

        public static readonly int TemperatureLowBit = 18;
        public static readonly int TemperatureHighBit = 19;
        public static readonly int TemperatureHighHighBit = 20;

        /// <summary>
        /// Positions up to 21 do not fit one 16-bit register, so these flags need a 32-bit value
        /// such as a high/low word pair, where bit 18 becomes bit 2 of the high word.
        /// </summary>
        public static readonly int InternalFaultBit = 21;
    }
}

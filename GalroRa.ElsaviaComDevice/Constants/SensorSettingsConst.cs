namespace GalroRa.ElsaviaComDevice.Constants
{
    /// <summary>
    /// Possible sensor modes for ElsaviaCom 
    /// </summary>
    public enum SensorModes
    {
        /// <summary>
        /// Bit flags: modes combine with OR, so COLLECT_IMPACT is 0x03.
        /// </summary>
        COLLECT = 0x01,
        IMPACT = 0x02,
        DETONATION = 0x04,
        COLLECT_IMPACT = COLLECT | IMPACT,
    }

    /// <summary>
    /// Possible sensor axis for ElsaviaCom 
    /// </summary>
    public enum Axis
    {
        Unknow = 0,

        /// <summary>
        /// These are the codes written to the axis register, not an ordinal, so A2S1 (7) sorts
        /// before A1S1 (8). StartCapturingData tests numeric ranges of these codes, so renumbering
        /// changes which capture the device is asked for.
        /// </summary>
        A1S2 = 0x1,
        A2S2 = 0x2,
        A3S2 = 0x3,
        AVirtual = 0x4,
        A123_S1 = 0x5,
        A123_S2 = 0x6,

        A1S1 = 0x8,
        A2S1 = 0x7,
        A3S1 = 0x9,

        A1 = 0xB,
        A2 = 0xA,
        A3 = 0xC
    }

    /// <summary>
    /// Possible sensor types for ElsaviaCom 
    /// </summary>
    public enum SensorTypes
    {
        /// <summary>
        /// ReadSensorType returns ST_BLANK when the type register reads 0xFFFF. Other register
        /// values are cast to this enum unchecked.
        /// </summary>
        ST_BLANK = -1,
        ST_UNDEFINED = 0,
        ST_2G2G = 1,
        ST_2G4G = 2,
        ST_4G2G = 3,
        ST_2G832M = 4,
        ST_4G832M = 5,
        ST_832M2G = 6,
        ST_832M4G = 7,
        ST_4G10G = 8,
        ST_10G4G = 9,
        ST_100G10G = 10,
        ST_20G2G = 11,
        ST_20G4G = 12
    }

    /// <summary>
    /// Hardware version of ElsaviaCom device
    /// </summary>
    public enum ElsaviaComHardwareId
    {
        Unknown = -1,
        ElsaviaCom = 0, // old device typeof (separate 0-20 A/D for velocity and 0-5 for displacement)
        MiniCom = 1 // new device typeof (20 shared A/D channels)
    }

    /// <summary>
    /// Possible operation modes for ElsaviaCom 
    /// </summary>
    public enum OperationMode
    {
        Real = 0,
        Simulator = 1,
        Event = 2 // data of a recorded event (named by 003's client)
    }

    /// <summary>
    /// Possible Alarm types 
    /// </summary>
    public enum AlarmTypes
    {
        NotSet = 0,
        Velocity = 1,
        Acceleration = 2,
        Displacement = 3
    }
}

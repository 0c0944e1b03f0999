namespace JaldaDor
{
    public static class Constants
    {
        /// <summary>
        /// The same value AddUaiib writes into uaiib_signature.
        /// </summary>
        public const uint CAN_LOADER_UAIIB_SIGNATURE = 0xA500FF5A;
        /// <summary>
        /// 1 MiB, the size of the buffer LoadHexFile fills.
        /// </summary>
        public const int FLASH_SIZE = 1024 * 1024;
        public const int FLASH_BASE_ADDRESS = 0;

        public const int ElsaviaDbPrimaryLoaderId = 1;
        public const int ElsaviaDbSecondaryLoaderId = 2;
        public const int ElsaviaDbFirmwareId = 3;
        public const int ElsaviaCrbFirmwareId = 4;
        public const int TriVibeLoaderId = 9;
        public const int ElsaviaLightFirmwareId = 11;
    }

    public enum FirmwareType
    {
        /// <summary>
        /// Unknown comes first, so a default-initialised value means no type was chosen.
        /// </summary>
        Unknown,
        ElsaviaDbPrimaryBootloader,
        ElsaviaDbSecondaryBootloader,
        ElsaviaDbFirmware,

        ElsaviaRs485PrimaryBootloader,
        ElsaviaRs485SecondaryBootloader,
        ElsaviaRs485Firmware,

        TriVibeFirmware,

        // Names the configurator uses: the secondary bootloader is written while the primary loader (id 1) runs,
        // the sensor firmware while the secondary loader (id 2) runs.
        BOOTLOADER = ElsaviaDbSecondaryBootloader,
        FIRMWARE = ElsaviaRs485Firmware
    }
}

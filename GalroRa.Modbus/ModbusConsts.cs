/*
 * Defines Modbus register numbering ranges, function codes and frame offsets, two exception types,
 * and range checks that classify a register number. ModbusRegisters reads only the range
 * constants. The five-digit ranges drive every check except IsValidRegister with digits6 set,
 * which uses the six-digit _EX ranges. Numbers are one-based within each area, so 0 is valid in
 * neither scheme.
 */
using System;
using System.Web;


namespace GalroRa.Modbus
{
    public static class ModbusConstants
    {
        // Register bases and limits

        public readonly static int MB_COILS_REGS_ORIGIN = 1;


        /// <summary>
        /// In five-digit numbering the leading digit picks the area: coils start at 1, discrete
        /// inputs at 10001, input registers at 30001 and holding registers at 40001.
        /// </summary>
        public readonly static int MB_COILS_REGS_LAST = 9999;

        /// <summary>
        /// C# has no octal literals, so leading zeros are ignored: 000001 is 1 and 065353 is 65353.
        /// </summary>
        public readonly static int MB_COILS_REGS_ORIGIN_EXT = 000001;
        public readonly static int MB_COILS_REGS_LAST_EXT = 065353;

        public readonly static int MB_DI_REGS_ORIGIN = 10001;
        public readonly static int MB_DI_REGS_LAST = 19999;

        public readonly static int MB_DI_REGS_ORIGIN_EXT = 100001;
        public readonly static int MB_DI_REGS_LAST_EXT = 165353;

        public readonly static int MB_AI_REGS_ORIGIN = 30001;
        public readonly static int MB_AI_REGS_LAST = 39999;

        public readonly static int MB_AI_REGS_ORIGIN_EXT = 300001;
        public readonly static int MB_AI_REGS_LAST_EXT = 365353;

        public readonly static int MB_HOLDING_REGS_ORIGIN =  40001;
        /// <summary>
        /// This evaluates to 40001 + 65535 = 105536, so the five-digit holding range runs past
        /// 99999, and both 50000 and 100001 count as holding registers.
        /// </summary>
        public readonly static int MB_HOLDING_REGS_LAST =  MB_HOLDING_REGS_ORIGIN  + 65535;

        public readonly static int MB_HOLDING_REGS_ORIGIN_EXT = 400001;
        public readonly static int MB_HOLDING_REGS_LAST_EXT = 465353;

        /// <summary>
        /// These _EX ranges cover offsets 1 to 65535 in each six-digit area, whereas the _EXT
        /// ranges above stop at 65353.
        /// </summary>
        public readonly static int MB_COILS_REGS_ORIGIN_EX = 000001;
        public readonly static int MB_COILS_REGS_LAST_EX= 065535;

        public readonly static int MB_DI_REGS_ORIGIN_EX = 100001;
        public readonly static int MB_DI_REGS_LAST_EX = 165535;

        public readonly static int MB_AI_REGS_ORIGIN_EX = 300001;
        public readonly static int MB_AI_REGS_LAST_EX = 365535;

        public readonly static int MB_HOLDING_REGS_ORIGIN_EX = 400001;
        public readonly static int MB_HOLDING_REGS_LAST_EX = 465535;

        /// <summary>
        /// These match the standard Modbus function codes for reading coils, discrete inputs,
        /// holding and input registers, and for writing a single coil or register.
        /// </summary>
        public readonly static byte MB_FUNC_READ_COIL = 0x01;
        public readonly static byte MB_FUNC_WRITE_COIL = 0x05;
        public readonly static byte MB_FUNC_READ_DI = 0x02;
        public readonly static byte MB_FUNC_READ_AI = 0x04;
        public readonly static byte MB_FUNC_READ_HR = 0x03;
        public readonly static byte MB_FUNC_WRITE_HR = 0x06;

        public readonly static byte MB_FUNC_WRITE_BATCH_COIL = 0x0F;
        public readonly static byte MB_FUNC_WRITE_BATCH_HR = 0x10;

        public readonly static byte MB_FUNC_EXECUTE_CMD = 0x14;

        public readonly static int MB_REPLY_LEN_READ_COIL = 4;
        public readonly static int MB_REPLY_LEN_WRITE_COIL = 6;
        public readonly static int MB_REPLY_LEN_READ_DI = 4;
        public readonly static int MB_REPLY_LEN_READ_AI = 5;
        public readonly static int MB_REPLY_LEN_READ_HR = 5;
        public readonly static int MB_REPLY_LEN_WRITE_HR = 6;
        /// <summary>
        /// An exception reply body has 3 bytes: device id, function code and exception code.
        /// </summary>
        public readonly static int MB_REPLY_LEN_EXCEPTION = 3;
        public readonly static int MB_REPLY_LEN_WRITE_BATCH_COIL = 6;
        public readonly static int MB_REPLY_LEN_WRITE_BATCH_HR = 6;

        public readonly static int MB_TCP_HEADER_LEN = 6;
        public readonly static int MB_CUSTOM_CMD_HEADER_LEN = 4;
        public readonly static int MB_RTU_CRC16_LEN = 2;


        public readonly static int MB_MAX_DATA_LEN = 16192;

        /// <summary>
        /// 9 is the 6-byte TCP header plus 3, and 5 is 3 plus the 2-byte CRC. The exception code
        /// follows the device id and command, at 8 in TCP and 2 in RTU.
        /// </summary>
        public readonly static int MB_TCP_EXCEPTION_REPLY_LEN = 9;
        public readonly static int MB_RTU_EXCEPTION_REPLY_LEN = 5;
        public readonly static int MB_TCP_EXCEPTION_CODE_POS = 8;
        public readonly static int MB_RTU_EXCEPTION_CODE_POS = 2;
        /// <summary>
        /// TCP header fields are two bytes each, with the high byte at the lower offset.
        /// </summary>
        public readonly static int MB_TCP_HDR_REQUEST_ID_POS_HIGH = 0;
        public readonly static int MB_TCP_HDR_REQUEST_ID_POS_LOW = 1;
        public readonly static int MB_TCP_HDR_PROTO_POS_HIGH = 2;
        public readonly static int MB_TCP_HDR_PROTO_POS_LOW = 3;
        public readonly static int MB_TCP_HDR_DATA_LEN_POS_HIGH = 4;
        public readonly static int MB_TCP_HDR_DATA_LEN_POS_LOW = 5;
        /// <summary>
        /// TCP frames carry the device id and command after the 6-byte header; RTU frames have no
        /// header, so these bytes sit at 0 and 1.
        /// </summary>
        public readonly static int MB_TCP_DEVICE_ID_POS = 6;
        public readonly static int MB_TCP_COMMAND_ID_POS = 7;
        public readonly static int MB_RTU_DEVICE_ID_POS = 0;
        public readonly static int MB_RTU_COMMAND_ID_POS = 1;
    }

    /// <summary>
    /// Code carries the device's exception code and is 0 when none is given; the parameterless and
    /// code-only constructors keep the base Exception's default message.
    /// </summary>
    [Serializable]
    public class ModbusExceptionException : Exception
    {
        public int Code { get; set; }

        public ModbusExceptionException()
        {
            Code = 0;
        }

        public ModbusExceptionException(int Code)
        {
            this.Code = Code;
        }

        public ModbusExceptionException(string Message, int Code)
            : base(Message)
        {
            this.Code = Code;
        }
    }

    /// <summary>
    /// Unlike ModbusExceptionException, it carries no code, only an optional message.
    /// </summary>
    [Serializable]
    public class ModbusProtocolException : Exception
    {
        public ModbusProtocolException()
        {
        }

        public ModbusProtocolException(string Message)
            : base(Message)
        {
        }
    }


    /// <summary>
    /// Each test is inclusive at both ends; for example, 30001 is valid and readable but not
    /// writeable, and 20000 fails every check.
    /// </summary>
    public static class ModbusRegisters
    {
        /// <summary>
        /// With digits6 set, 40001 still passes because it falls in the six-digit coil range, and
        /// 400001 passes as a holding register; without digits6, 400001 fails.
        /// </summary>
        public static bool IsValidRegister(int RegAddr, bool digits6 = false)
        {
            if (digits6)
            {
                if ((RegAddr >= ModbusConstants.MB_COILS_REGS_ORIGIN_EX && RegAddr <= ModbusConstants.MB_COILS_REGS_LAST_EX) ||
                    (RegAddr >= ModbusConstants.MB_DI_REGS_ORIGIN_EX && RegAddr <= ModbusConstants.MB_DI_REGS_LAST_EX) ||
                    (RegAddr >= ModbusConstants.MB_AI_REGS_ORIGIN_EX && RegAddr <= ModbusConstants.MB_AI_REGS_LAST_EX) ||
                    (RegAddr >= ModbusConstants.MB_HOLDING_REGS_ORIGIN_EX && RegAddr <= ModbusConstants.MB_HOLDING_REGS_LAST_EX))
                {
                    return true;
                }
            }
            else
            {
                if ((RegAddr >= ModbusConstants.MB_COILS_REGS_ORIGIN && RegAddr <= ModbusConstants.MB_COILS_REGS_LAST) ||
                    (RegAddr >= ModbusConstants.MB_DI_REGS_ORIGIN && RegAddr <= ModbusConstants.MB_DI_REGS_LAST) ||
                    (RegAddr >= ModbusConstants.MB_AI_REGS_ORIGIN && RegAddr <= ModbusConstants.MB_AI_REGS_LAST) ||
                    (RegAddr >= ModbusConstants.MB_HOLDING_REGS_ORIGIN && RegAddr <= ModbusConstants.MB_HOLDING_REGS_LAST))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same test as IsValidRegister without digits6, so all four areas count as readable.
        /// </summary>
        public static bool IsReadableRegister(int RegAddr)
        {
            if ((RegAddr >= ModbusConstants.MB_COILS_REGS_ORIGIN && RegAddr <= ModbusConstants.MB_COILS_REGS_LAST) ||
                (RegAddr >= ModbusConstants.MB_DI_REGS_ORIGIN && RegAddr <= ModbusConstants.MB_DI_REGS_LAST) ||
                (RegAddr >= ModbusConstants.MB_AI_REGS_ORIGIN && RegAddr <= ModbusConstants.MB_AI_REGS_LAST) ||
                (RegAddr >= ModbusConstants.MB_HOLDING_REGS_ORIGIN && RegAddr <= ModbusConstants.MB_HOLDING_REGS_LAST))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Discrete inputs and input registers fail here, since only coils and holding registers
        /// pass.
        /// </summary>
        public static bool IsWriteableRegister(int RegAddr)
        {
            if ((RegAddr >= ModbusConstants.MB_COILS_REGS_ORIGIN && RegAddr <= ModbusConstants.MB_COILS_REGS_LAST) ||
                (RegAddr >= ModbusConstants.MB_HOLDING_REGS_ORIGIN && RegAddr <= ModbusConstants.MB_HOLDING_REGS_LAST))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// This check and the three below each test one area in five-digit numbering only; 100001
        /// fails IsDIRegsiter but passes IsHoldRegsiter, because the holding range reaches 105536.
        /// </summary>
        public static bool IsDORegsiter(int RegAddr)
        {
            if ((RegAddr >= ModbusConstants.MB_COILS_REGS_ORIGIN && RegAddr <= ModbusConstants.MB_COILS_REGS_LAST))
            {
                return true;
            }

            return false;
        }

        public static bool IsDIRegsiter(int RegAddr)
        {
            if ((RegAddr >= ModbusConstants.MB_DI_REGS_ORIGIN && RegAddr <= ModbusConstants.MB_DI_REGS_LAST))
            {
                return true;
            }

            return false;
        }

        public static bool IsAIRegsiter(int RegAddr)
        {
            if ((RegAddr >= ModbusConstants.MB_AI_REGS_ORIGIN && RegAddr <= ModbusConstants.MB_AI_REGS_LAST))
            {
                return true;
            }

            return false;
        }

        public static bool IsHoldRegsiter(int RegAddr)
        {
            if ((RegAddr >= ModbusConstants.MB_HOLDING_REGS_ORIGIN && RegAddr <= ModbusConstants.MB_HOLDING_REGS_LAST))
            {
                return true;
            }

            return false;
        }
    }


}

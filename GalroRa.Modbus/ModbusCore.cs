/*
 * Builds Modbus request frames as [unit, function, PDU] byte arrays and wraps each one in a
 * ModbusCmdData with a reply buffer and an expected reply length. It then validates and decodes
 * the replies. The read and write builders turn a register number into a zero-based PDU offset
 * through PduAddress. For reads, that step also chooses function 03 or 04. NewCmdData then sizes
 * the reply buffer. Once a transport has filled ReplyData, CheckRtuReply or CheckTcpReply validate
 * the framing, and ParseReply decodes as many values as the builder stored in RequestedValues.
 */
using System;
using System.Collections.Generic;

namespace GalroRa.Modbus
{
    /// <summary>
    /// Builds Modbus request frames [unit, function, PDU] and checks replies, for both RTU and TCP clients.
    /// </summary>
    public static class ModbusCore
    {
        /// <summary>
        /// Reads one register.
        /// </summary>
        public static ModbusCmdData BuildReadRequestData(byte Rtu, int RegAddr, bool digits6)
        {
            // A single read is a batch of one, so RequestedValues is 1 and the expected reply
            // length is 3 + 2 = 5 bytes.
            return BuildBatchReadRequestData(Rtu, RegAddr, 1, digits6);
        }

        /// <summary>
        /// Reads Count registers: function 03 for holding (4xxxx), 04 for input (3xxxx) registers.
        /// </summary>
        public static ModbusCmdData BuildBatchReadRequestData(byte Rtu, int RegStartAddr, int Count, bool digits6)
        {
            bool input;
            // The input flag from PduAddress is the only thing that picks function 04 over 03.
            int addr = PduAddress(RegStartAddr, digits6, out input);
            byte fc = input ? ModbusConstants.MB_FUNC_READ_AI : ModbusConstants.MB_FUNC_READ_HR;
            // The frame holds unit, function, address and count, with both 16-bit fields
            // big-endian. The expected reply counts unit, function, byte count and two bytes per
            // register, so Count 10 expects 3 + 20 = 23 bytes.
            ModbusCmdData CmdData = NewCmdData(fc, new byte[] { Rtu, fc, (byte)(addr >> 8), (byte)addr, (byte)(Count >> 8), (byte)Count }, 3 + 2 * Count);
            // ParseReply reads exactly this many values from ReplyData, so it has to equal the
            // count sent in the frame.
            CmdData.RequestedValues = Count;
            return CmdData;
        }

        /// <summary>
        /// Writes one register with function 06.
        /// </summary>
        public static ModbusCmdData BuildWriteRequestData(byte Rtu, int RegAddr, int Value, bool digits6)
        {
            bool input;
            // Function 06 is used whichever range the address falls in, and the offset PduAddress
            // returns is sent as it is.
            int addr = PduAddress(RegAddr, digits6, out input);
            byte fc = ModbusConstants.MB_FUNC_WRITE_HR;
            // Only the low 16 bits of Value are sent, high byte first: 0x1234 becomes 0x12, 0x34,
            // and -1 becomes 0xFF, 0xFF.
            ModbusCmdData CmdData = NewCmdData(fc, new byte[] { Rtu, fc, (byte)(addr >> 8), (byte)addr, (byte)(Value >> 8), (byte)Value }, ModbusConstants.MB_REPLY_LEN_WRITE_HR);
            CmdData.WriteValue = Value;
            CmdData.RequestedValues = 1;
            return CmdData;
        }

        /// <summary>
        /// Writes several registers with function 16.
        /// </summary>
        public static ModbusCmdData BuildBatchWriteRequestData(byte Rtu, int RegStartAddr, List<int> Values, bool digits6)
        {
            bool input;
            int addr = PduAddress(RegStartAddr, digits6, out input);
            byte fc = ModbusConstants.MB_FUNC_WRITE_BATCH_HR;
            // The frame is 7 header bytes (unit, function, address, quantity, byte count) plus two
            // bytes per value, so three values give a 13-byte frame.
            byte[] data = new byte[7 + 2 * Values.Count];
            data[0] = Rtu;
            data[1] = fc;
            data[2] = (byte)(addr >> 8);
            data[3] = (byte)addr;
            data[4] = (byte)(Values.Count >> 8);
            data[5] = (byte)Values.Count;
            // This is the byte count of the register data that follows, for example 6 for three
            // values.
            data[6] = (byte)(2 * Values.Count);
            for (int i = 0; i < Values.Count; i++)
            {
                // Each value goes out big-endian and keeps only its low 16 bits.
                data[7 + 2 * i] = (byte)(Values[i] >> 8);
                data[8 + 2 * i] = (byte)Values[i];
            }
            ModbusCmdData CmdData = NewCmdData(fc, data, ModbusConstants.MB_REPLY_LEN_WRITE_BATCH_HR);
            CmdData.RequestedValues = Values.Count;
            return CmdData;
        }

        /// <summary>
        /// Custom function 0x14: [unit, 0x14, length high, length low, data].
        /// </summary>
        public static ModbusCmdData BuildExecuteCmdData(byte Rtu, byte[] RequestData)
        {
            byte[] data = new byte[ModbusConstants.MB_CUSTOM_CMD_HEADER_LEN + RequestData.Length];
            data[0] = Rtu;
            data[1] = ModbusConstants.MB_FUNC_EXECUTE_CMD;
            // The payload length is sent big-endian in two bytes, so only its low 16 bits are
            // carried.
            data[2] = (byte)(RequestData.Length >> 8);
            data[3] = (byte)RequestData.Length;
            RequestData.CopyTo(data, ModbusConstants.MB_CUSTOM_CMD_HEADER_LEN);
            // An expected reply length of 0 makes NewCmdData size ReplyData at exactly
            // MB_CMD_BUFFER_LEN.
            return NewCmdData(ModbusConstants.MB_FUNC_EXECUTE_CMD, data, 0);
        }

        /// <summary>
        /// Fills ReadBatchValues and ReadValue with the unsigned register values of a read reply [unit, fc, count, data].
        /// </summary>
        public static void ParseReply(ModbusCmdData CmdData)
        {
            // A new list is created on every call, so parsing the same reply twice does not add
            // values twice.
            CmdData.ReadBatchValues = new List<int>();
            for (int i = 0; i < CmdData.RequestedValues; i++)
                CmdData.ReadBatchValues.Add((CmdData.ReplyData[3 + 2 * i] << 8) | CmdData.ReplyData[4 + 2 * i]);
            // When RequestedValues is 0 the list stays empty and ReadValue keeps whatever value it
            // had before.
            if (CmdData.ReadBatchValues.Count > 0)
                CmdData.ReadValue = CmdData.ReadBatchValues[0];
        }

        /// <summary>
        /// CRC-16/MODBUS of the first Length bytes of Buffer starting at Offset; its low byte goes first on the wire.
        /// </summary>
        public static UInt16 Crc16(byte[] Buffer, int Length, int Offset = 0)
        {
            // This is the standard CRC-16/MODBUS: start value 0xFFFF, reflected polynomial 0xA001,
            // and no final XOR.
            UInt16 crc = 0xFFFF;
            for (int i = Offset; i < Offset + Length; i++)
            {
                // Each byte is XORed into the low byte of the CRC and then shifted out least
                // significant bit first, over eight steps.
                crc ^= Buffer[i];
                for (int b = 0; b < 8; b++)
                    crc = (crc & 1) != 0 ? (UInt16)((crc >> 1) ^ 0xA001) : (UInt16)(crc >> 1);
            }
            return crc;
        }

        /// <summary>
        /// A Modbus exception reply sets the high bit of the function code, so a failed function 03
        /// answers with 0x83.
        /// </summary>
        public static bool IsRtuException(byte[] Packet, byte FunctionId)
        {
            return Packet[ModbusConstants.MB_RTU_COMMAND_ID_POS] == (FunctionId | 0x80);
        }

        /// <summary>
        /// This is the same test as IsRtuException, made at the function byte's position after the
        /// TCP header.
        /// </summary>
        public static bool IsTcpException(byte[] Packet, ushort RequestId, byte FunctionId)
        {
            return Packet[ModbusConstants.MB_TCP_COMMAND_ID_POS] == (FunctionId | 0x80);
        }

        /// <summary>
        /// Checks CRC, device ID and function ID of an RTU reply of Length bytes (CRC included).
        /// </summary>
        public static void CheckRtuReply(byte[] Packet, int Length, byte DeviceId, byte FunctionId)
        {
            // The CRC covers every byte before the two trailing CRC bytes.
            UInt16 crc = Crc16(Packet, Length - ModbusConstants.MB_RTU_CRC16_LEN);
            // The CRC is stored low byte first, so a CRC of 0x1234 has to appear as 0x34, 0x12.
            if (Packet[Length - 2] != (byte)crc || Packet[Length - 1] != (byte)(crc >> 8))
                throw new ModbusProtocolException("Incorrect CRC in response.");
            // An exception reply carries the function byte with its high bit set, so it fails this
            // check as well. IsRtuException has to be tested first to tell an exception apart from
            // a wrong reply.
            if (Packet[ModbusConstants.MB_RTU_DEVICE_ID_POS] != DeviceId || Packet[ModbusConstants.MB_RTU_COMMAND_ID_POS] != FunctionId)
                throw new ModbusProtocolException("Incorrect device ID and/or command ID byte(s) in response.");
        }

        /// <summary>
        /// Checks transaction ID, protocol ID, unit ID and function ID of a TCP reply.
        /// </summary>
        public static void CheckTcpReply(byte[] Packet, int Length, ushort RequestId, byte DeviceId, byte FunctionId)
        {
            // The transaction ID has to echo the request's ID, big-endian.
            if (Packet[ModbusConstants.MB_TCP_HDR_REQUEST_ID_POS_HIGH] != (byte)(RequestId >> 8) || Packet[ModbusConstants.MB_TCP_HDR_REQUEST_ID_POS_LOW] != (byte)RequestId)
                throw new ModbusProtocolException("Incorrect request ID in response.");
            // The Modbus TCP protocol ID is always 0.
            if (Packet[ModbusConstants.MB_TCP_HDR_PROTO_POS_HIGH] != 0 || Packet[ModbusConstants.MB_TCP_HDR_PROTO_POS_LOW] != 0)
                throw new ModbusProtocolException("Incorrect protocol ID in response.");
            // As with RTU, an exception reply fails this check, so IsTcpException has to be tested
            // first to tell the two apart.
            if (Packet[ModbusConstants.MB_TCP_DEVICE_ID_POS] != DeviceId || Packet[ModbusConstants.MB_TCP_COMMAND_ID_POS] != FunctionId)
                throw new ModbusProtocolException("Incorrect device ID and/or command ID byte(s) in response.");
        }

        /// <summary>
        /// Numbers from the input origin up to, but not including, the holding origin are treated
        /// as input registers and measured from the input origin. All other numbers are measured
        /// from the holding origin. digits6 chooses the EX origins in place of the normal ones.
        /// </summary>
        private static int PduAddress(int RegAddr, bool digits6, out bool Input)
        {
            int holding = digits6 ? ModbusConstants.MB_HOLDING_REGS_ORIGIN_EX : ModbusConstants.MB_HOLDING_REGS_ORIGIN;
            int input = digits6 ? ModbusConstants.MB_AI_REGS_ORIGIN_EX : ModbusConstants.MB_AI_REGS_ORIGIN;
            Input = RegAddr >= input && RegAddr < holding;
            return RegAddr - (Input ? input : holding);
        }

        /// <summary>
        /// ReplyData is always at least MB_CMD_BUFFER_LEN bytes and only grows beyond that when the
        /// expected reply is larger. ReplyLength keeps the expected length itself.
        /// </summary>
        private static ModbusCmdData NewCmdData(byte FunctionId, byte[] RequestData, int ReplyLength)
        {
            return new ModbusCmdData
            {
                Id = FunctionId,
                RequestData = RequestData,
                RequestLength = RequestData.Length,
                ReplyData = new byte[Math.Max(ReplyLength, ModbusCmdData.MB_CMD_BUFFER_LEN)],
                ReplyLength = ReplyLength
            };
        }
    }
}

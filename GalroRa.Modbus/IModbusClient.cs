using System;
using System.Threading;
using System.Collections.Generic;
using System.Threading.Tasks;

//For more reference on Modbus client refer to https://en.wikipedia.org/wiki/Modbus

namespace GalroRa.Modbus
{
    /// <summary>
    /// Common contract for Modbus clients. Each instance talks to the single unit addressed by Rtu.
    /// Every operation comes as a blocking call and as a Task-returning call, and most of the Task
    /// forms also take a CancellationToken.
    /// </summary>
    public interface IModbusClient:IDisposable
    {
        /// <summary>
        /// The RTU client raises this when a reply or a Modbus exception reply arrives, before the
        /// reply is validated. It is also raised when an async read times out.
        /// </summary>
        event EventHandler RequestAck;

        void Connect();
        Task ConnectAsync();
        void Disconnect();
        bool Connected { get; }

        /// <summary>
        /// When false, batch and float writes fall back to one single-register write per value,
        /// sent in address order. A failure part way leaves the earlier registers already written.
        /// </summary>
        bool BatchWriteSupport { get; set; }
        byte Rtu { get; set; }
        int RetriesOnCommFailure { get; set; }
        bool ReopenPortOnCommFailure { get; set; }
        byte[] LastRequest { get; }
        byte[] LastReply { get; }
        int LastReplyReadTime { get; }
        DateTime LastRequestSentTime { get; }
        DateTime LastReplyReceivedTime { get; }
        int LastRequestLen { get; }
        int LastReplyLen { get; }
        int ReadTimeout { get; set; }
        /// <summary>
        /// Milliseconds kept between the last reply and the next request; zero sends at once.
        /// </summary>
        int InterpacketDelay { get; set; }
        int InterCharacterDelay { get; set; }
        /// <summary>
        /// OneByOne writes each byte of the frame separately and pauses InterCharacterDelay ms
        /// after each byte when that delay is above zero.
        /// </summary>
        BytesWriteMode BytesWriteMode { get; set; }
        long RequestCount { get; set; }
        long ReplyCount { get; set; }


        //methods to handle reading and writing to registers either through batch or individually are defined below. The synchronous requests block the program until the response is received.
        int ReadRegister(int RegAddr, bool digits6 = false);
        /// <summary>
        /// Reads two consecutive registers. The lower address supplies the high 16 bits before
        /// Format is applied.
        /// </summary>
        float ReadRegister(int RegAddr, FloatValueFormat Format, bool digits6 = false);
        List<int> ReadBatchRegisters(int RegStartAddr, int Count, bool digits6 = false);
        /// <summary>
        /// Count is the number of floats, so 2 * Count registers are requested.
        /// </summary>
        List<float> ReadBatchRegisters(int RegStartAddr, int Count, FloatValueFormat Format, bool digits6 = false);
        Task<int> ReadRegisterAsync(int RegAddr, bool digits6 = false);
        Task<int> ReadRegisterAsync(int RegAddr, CancellationToken cancellationToken, bool digits6 = false);
        Task<float> ReadRegisterAsync(int RegAddr, FloatValueFormat Format, bool digits6 = false);
        Task<float> ReadRegisterAsync(int RegAddr, FloatValueFormat Format, CancellationToken cancellationToken, bool digits6 = false);
        Task<List<int>> ReadBatchRegistersAsync(int RegStartAddr, int Count, bool digits6 = false);
        Task<List<int>> ReadBatchRegistersAsync(int RegStartAddr, int Count, CancellationToken cancellationToken, bool digits6 = false);
        Task<List<float>> ReadBatchRegistersAsync(int RegStartAddr, int Count, FloatValueFormat Format, bool digits6 = false);
        Task<List<float>> ReadBatchRegistersAsync(int RegStartAddr, int Count, FloatValueFormat Format, CancellationToken cancellationToken, bool digits6 = false);

        void WriteRegister(int RegAddr, int Value, bool digits6 = false);
        void WriteRegister(int RegAddr, float Value, FloatValueFormat Format, bool digits6 = false);
        void WriteBatchRegister(int RegStartAddr, List<int> Values, bool digits6 = false);
        void WriteBatchRegister(int RegStartAddr, List<float> Values, FloatValueFormat Format, bool digits6 = false);
        Task WriteRegisterAsync(int RegAddr, int Value, bool digits6 = false);
        Task WriteRegisterAsync(int RegAddr, int Value, CancellationToken cancellationToken, bool digits6 = false);
        Task WriteRegisterAsync(int RegAddr, float Value, FloatValueFormat Format, bool digits6 = false);
        Task WriteRegisterAsync(int RegAddr, float Value, FloatValueFormat Format, CancellationToken cancellationToken, bool digits6 = false);
        Task WriteBatchRegisterAsync(int RegStartAddr, List<int> Values, bool digits6 = false);
        Task WriteBatchRegisterAsync(int RegStartAddr, List<int> Values, CancellationToken cancellationToken, bool digits6 = false);
        Task WriteBatchRegisterAsync(int RegStartAddr, List<float> Values, FloatValueFormat Format, bool digits6 = false);
        Task WriteBatchRegisterAsync(int RegStartAddr, List<float> Values, FloatValueFormat Format, CancellationToken cancellationToken, bool digits6 = false);
        
        /// <summary>
        /// ReplyData receives only the payload, without the unit, function, length and CRC bytes.
        /// </summary>
        void ExecuteCommand(byte[] RequestData, out byte[] ReplyData);
    }

    /// <summary>
    /// Where each register has two bytes, the order of arranging the values of bytes while writing multiple registers in a loop
    /// </summary>
    public enum BytesWriteMode
    {
        AllAtOnce, OneByOne
    }

    /// <summary>
    /// where float / double values are made of 2 and 4 registers, this enum defines how is each float/double constructed.
    /// Each entry in this enum holds the order in which registers and their bytes are get assembled to form 32 / 64 bit value.
    /// </summary>
    public enum FloatValueFormat
    {
        Default = 0,
        ByteSwap,
        WordSwap,
        ByteWordSwap,
        /// <summary>
        /// These aliases share numeric values with ByteWordSwap and ByteSwap. Code receiving the
        /// enum cannot tell which name was used, and a switch cannot list both.
        /// </summary>
        ABCD = ByteWordSwap,
        CdabSwapped = ByteSwap,
    }
    public enum DoubleValueFormat
    {
        DirectOrder,
        DirectOrderByteSwap,
        DirectOrderWordSwap,
        DirectOrderByteWordSwap,
        ReverseOrder,
        ReverseOrderByteSwap,
        ReverseOrderWordSwap,
        ReverseOrderByteWordSwap,
    }

    /// <summary>
    /// Codes carried in the byte after the function code of an exception reply, where the function
    /// code has its high bit set.
    /// </summary>
    public static class ModbusExceptionCodes
    {
        public const byte ILLEGAL_FUNC = 0x01;
        public const byte ILLEGAL_ADDR = 0x02;
        public const byte ILLEGAL_VALUE = 0x03;
        public const byte FAILURE = 0x04;
        public const byte ACK = 0x05;
        public const byte BUSY = 0x06;
        public const byte NOT_ACK = 0x07;
        public const byte NO_GATEWAY = 0x0A;
    }
}

/*
 * Decodes the six-byte Modbus TCP header at the start of a byte array into three big-endian 16-bit
 * fields.
 */
namespace GalroRa.Modbus
{
    public class ModbusTcpHeader
    {
        public int Id;
        public int ProtoId;
        public int DataLength;
        public void Parse(byte[] data)
        {
            Id = 0;
            // The high byte comes first, so bytes 0x01, 0x02 give Id 258.
            Id |= data[0] << 8;
            Id |= data[1];
            ProtoId = 0;
            ProtoId |= data[2] << 8;
            ProtoId |= data[3];
            DataLength = 0;
            DataLength |= data[4] << 8;
            DataLength |= data[5];
        }
    }
}

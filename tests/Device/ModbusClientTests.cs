/*
 * Runs one register sequence over an IModbusClient, first on a Modbus TCP client connected to a
 * StandIn, then on an RTU client. The RTU client reaches the StandIn's RtuServer through a socat
 * pty pair. The sequence covers single and batch writes, a float in ABCD order, and a Modbus
 * exception for a bad address.
 */
using System.Collections.Generic;
using System.IO.Ports;
using ElsaviaDevice;
using GalroRa.Modbus;
using Xunit;

namespace ElsaviaCom.Tests.Device
{
    /// <summary>001's Modbus clients against the device stand-in, over TCP and over RTU on a socat pty pair.</summary>
    public class ModbusClientTests
    {
        static void ReadAndWrite(IModbusClient mb)
        {
            // The firmware id sits in the high byte and the revision in the low byte: 3 << 8 | 12
            // = 780.
            Assert.Equal(3 << 8 | 12, mb.ReadRegister(40001));                          // firmware id 3, revision 12
            mb.WriteRegister(40312, 9);                                                   // function 06
            Assert.Equal(9, mb.ReadRegister(40312));
            mb.BatchWriteSupport = true;                                                  // function 16
            // The batch fills 40313–40314, so reading three registers from 40312 also returns the
            // earlier single write. 0xFFFF checks the full unsigned 16-bit range.
            mb.WriteBatchRegister(40313, new List<int> { 1, 0xFFFF });
            Assert.Equal(new List<int> { 9, 1, 0xFFFF }, mb.ReadBatchRegisters(40312, 3));
            mb.WriteRegister(40300, 12.5f, FloatValueFormat.ABCD);
            Assert.Equal(12.5f, mb.ReadRegister(40300, FloatValueFormat.ABCD));
            // 12.5f is 0x41480000 in IEEE 754, so the first register holds 0x4148 and the second
            // holds 0.
            Assert.Equal(new List<int> { 0x4148, 0 }, mb.ReadBatchRegisters(40300, 2));  // high word first
            var ex = Assert.Throws<ModbusExceptionException>(() => mb.ReadBatchRegisters(41999, 5));
            Assert.Equal(2, ex.Code);                                                     // illegal data address
        }

        [Fact]
        public void TcpClientReadsWritesAndRaisesModbusExceptions()
        {
            // StandIn binds port 0, so parallel runs do not collide.
            using (var dev = new StandIn())
            {
                var mb = new ModbusTcpClient(2, "127.0.0.1", dev.Port) { ReadTimeout = 3000 };
                mb.Connect();
                try
                {
                    ReadAndWrite(mb);
                    byte[] reply;
                    var ex = Assert.Throws<ModbusExceptionException>(() => mb.ExecuteCommand(new byte[] { 1 }, out reply));
                    Assert.Equal(1, ex.Code);                                             // function 0x14 unknown
                }
                finally { mb.Disconnect(); }
            }
        }

        [Fact]
        public void RtuClientReadsAndWritesOverAPtyPair()
        {
            // The usings are disposed in reverse, so the serial port closes first and the pty pair
            // is removed last.
            using (var pty = new PtyPair())
            using (var dev = new StandIn())
            using (new RtuServer(dev.Device, pty.A))
            using (var port = new SerialPort(pty.B, 115200, Parity.None, 8, StopBits.One))
            {
                port.Open();                                                              // needs the pty shim (LD_PRELOAD)
                port.DtrEnable = true;
                var mb = new ModbusRtuClient(port, 2) { ReadTimeout = 3000 };
                ReadAndWrite(mb);
            }
        }
    }
}

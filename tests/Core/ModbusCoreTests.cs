/*
 * Checks ModbusCore's framing byte for byte against hand-built frames: request encoding for reads,
 * writes and the 0x14 command, unsigned parsing of replies, and the RTU and TCP reply checks. The
 * last test runs ModbusTcpClient against a one-shot loopback listener that answers with an
 * exception frame.
 */
using System;
using System.Collections.Generic;
using GalroRa.Modbus;
using Xunit;

namespace ElsaviaCom.Tests.Core
{
    public class ModbusCoreTests
    {
        [Fact]
        public void ReadRequestOfAKnownFrame()
        {
            // unit 1, read 2 holding registers from 40001: 01 03 00 00 00 02, CRC C4 0B
            var cmd = ModbusCore.BuildBatchReadRequestData(1, 40001, 2, false);
            Assert.Equal(new byte[] { 1, 3, 0, 0, 0, 2 }, cmd.RequestData);
            Assert.Equal(6, cmd.RequestLength);
            // The reply length counts unit, function and byte count plus two bytes per register,
            // so 3 + 2 * 2 = 7. The CRC goes low byte first.
            Assert.Equal(3 + 2 * 2, cmd.ReplyLength);
            ushort crc = ModbusCore.Crc16(cmd.RequestData, cmd.RequestData.Length);
            Assert.Equal(new byte[] { 0xC4, 0x0B }, new[] { (byte)crc, (byte)(crc >> 8) });
            // Address 30010 selects input registers: the Id is 4 and the offset's low byte is 9,
            // which is 30010 minus 30001.
            Assert.Equal(4, ModbusCore.BuildReadRequestData(1, 30010, false).Id);
            Assert.Equal(9, ModbusCore.BuildReadRequestData(1, 30010, false).RequestData[3]);
        }

        [Fact]
        public void WriteRequestsAndUnsignedReplies()
        {
            var single = ModbusCore.BuildWriteRequestData(2, 40002, 0xB1F3, false);
            Assert.Equal(new byte[] { 2, 6, 0, 1, 0xB1, 0xF3 }, single.RequestData);
            // With the last argument true, the six-digit address 400100 maps to offset 99. A
            // multiple-write reply echoes unit, function, address and count, so it is 6 bytes.
            var batch = ModbusCore.BuildBatchWriteRequestData(2, 400100, new List<int> { 1, 0xFFFF }, true);
            Assert.Equal(new byte[] { 2, 16, 0, 99, 0, 2, 4, 0, 1, 0xFF, 0xFF }, batch.RequestData);
            Assert.Equal(6, batch.ReplyLength);
            var exec = ModbusCore.BuildExecuteCmdData(5, new byte[] { 9, 8, 7 });
            Assert.Equal(new byte[] { 5, 0x14, 0, 3, 9, 8, 7 }, exec.RequestData);

            var read = ModbusCore.BuildBatchReadRequestData(2, 40032, 2, false);
            new byte[] { 2, 3, 4, 0x80, 0x05, 0xFF, 0xFE }.CopyTo(read.ReplyData, 0);
            // 0x8005 and 0xFFFE must come back as 32773 and 65534, not as negative 16-bit values.
            ModbusCore.ParseReply(read);
            Assert.Equal(new List<int> { 0x8005, 0xFFFE }, read.ReadBatchValues);
        }

        [Fact]
        public void ReplyChecksRejectBadFrames()
        {
            byte[] reply = { 1, 3, 2, 0x12, 0x34, 0, 0 };
            ushort crc = ModbusCore.Crc16(reply, 5);
            reply[5] = (byte)crc; reply[6] = (byte)(crc >> 8);
            ModbusCore.CheckRtuReply(reply, 7, 1, 3);
            Assert.Throws<ModbusProtocolException>(() => ModbusCore.CheckRtuReply(reply, 7, 2, 3));
            // Flipping one data bit leaves unit and function intact, so only the CRC check can
            // reject the frame.
            reply[3] ^= 1;
            Assert.Throws<ModbusProtocolException>(() => ModbusCore.CheckRtuReply(reply, 7, 1, 3));

            byte[] tcp = { 0, 7, 0, 0, 0, 5, 1, 3, 2, 0, 1 };
            // Bytes 0-1 hold transaction 7, which must match; 8 is rejected.
            ModbusCore.CheckTcpReply(tcp, 5, 7, 1, 3);
            Assert.Throws<ModbusProtocolException>(() => ModbusCore.CheckTcpReply(tcp, 5, 8, 1, 3));
            Assert.True(ModbusCore.IsTcpException(new byte[] { 0, 7, 0, 0, 0, 3, 1, 0x83, 2 }, 7, 3));
            Assert.True(ModbusCore.IsRtuException(new byte[] { 1, 0x90, 2, 0, 0 }, 16));
        }

        [Fact]
        public void ExceptionReplyRaisesModbusException()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            var server = System.Threading.Tasks.Task.Run(() =>
            {
                using (var s = listener.AcceptSocket())
                {
                    var req = new byte[12];
                    s.Receive(req);
                    // Echoes the transaction id and unit, sets the function's high bit and sends
                    // exception code 2 under an MBAP length of 3.
                    s.Send(new byte[] { req[0], req[1], 0, 0, 0, 3, req[6], (byte)(req[7] | 0x80), 2 });
                }
            });
            using (var client = new ModbusTcpClient(1, "127.0.0.1", ((System.Net.IPEndPoint)listener.LocalEndpoint).Port))
            {
                client.Connect();
                var e = Assert.Throws<ModbusExceptionException>(() => client.ReadRegister(40100));
                Assert.Equal(2, e.Code);
            }
            // Waited on after the client is disposed, so a server-side failure still fails the
            // test.
            server.Wait();
            listener.Stop();
        }
    }
}

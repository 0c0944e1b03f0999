// Stand-in for the ELSAVIA-COM hardware (not part of the product): the Modbus TCP (MBAP) and Modbus RTU transports
// of the device stand-in. Both hand every request to the same Device, so they share the register banks.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ElsaviaDevice
{
    /// <summary>Modbus TCP server on 127.0.0.1; port 0 picks a free port (see Port).</summary>
    public class TcpServer : IDisposable
    {
        readonly Device _dev;
        readonly TcpListener _listener;
        readonly List<TcpClient> _clients = new List<TcpClient>();
        public int Port { get; }

        public TcpServer(Device dev, int port)
        {
            _dev = dev;
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true, Name = "tcp accept" }.Start();
        }

        void Accept()
        {
            while (true)
            {
                TcpClient c;
                try { c = _listener.AcceptTcpClient(); }
                catch { return; }
                lock (_clients) _clients.Add(c);
                new Thread(() => Serve(c)) { IsBackground = true, Name = "tcp client" }.Start();
            }
        }

        void Serve(TcpClient c)
        {
            try
            {
                NetworkStream s = c.GetStream();
                byte[] head = new byte[7];
                while (ReadFull(s, head))
                {
                    int len = head[4] << 8 | head[5];
                    if (len < 2 || len > 260) break;
                    byte[] pdu = new byte[len - 1];
                    if (!ReadFull(s, pdu)) break;
                    byte[] reply = _dev.Process(head[6], pdu) ?? new byte[] { (byte)(pdu[0] | 0x80), 0x0B };
                    byte[] frame = new byte[7 + reply.Length];
                    Array.Copy(head, frame, 4);                                    // transaction and protocol id
                    frame[4] = (byte)((reply.Length + 1) >> 8); frame[5] = (byte)(reply.Length + 1);
                    frame[6] = head[6];
                    reply.CopyTo(frame, 7);
                    s.Write(frame, 0, frame.Length);
                }
            }
            catch (Exception) { }
            finally { c.Close(); lock (_clients) _clients.Remove(c); }
        }

        static bool ReadFull(Stream s, byte[] buf)
        {
            for (int got = 0; got < buf.Length;)
            {
                int n = s.Read(buf, got, buf.Length - got);
                if (n <= 0) return false;
                got += n;
            }
            return true;
        }

        public void Dispose()
        {
            _listener.Stop();
            lock (_clients) foreach (var c in _clients.ToArray()) c.Close();
        }
    }

    /// <summary>Modbus RTU server on a serial device path (a socat pty end): frames [unit][fc][PDU][CRC lo][CRC hi].</summary>
    public class RtuServer : IDisposable
    {
        readonly Device _dev;
        readonly string _path;
        readonly BlockingCollection<byte> _rx = new BlockingCollection<byte>();
        FileStream _port, _out;                                                    // one stream a thread: FileStream is not thread-safe
        volatile bool _stop;

        public RtuServer(Device dev, string path)
        {
            _dev = dev;
            _path = path;
            _port = Open();
            _out = Open();
            new Thread(Receive) { IsBackground = true, Name = "rtu rx" }.Start();
            new Thread(Serve) { IsBackground = true, Name = "rtu frames" }.Start();
        }

        FileStream Open() { return new FileStream(_path, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1); }

        void Receive()
        {
            byte[] buf = new byte[512];
            while (!_stop)
            {
                int n = 0;
                try { n = _port.Read(buf, 0, buf.Length); }
                catch (Exception) { }
                if (n > 0) { for (int i = 0; i < n; i++) _rx.Add(buf[i]); continue; }
                if (_stop) return;
                Thread.Sleep(200);                                                 // the other end went away: reopen
                try { _port.Dispose(); _port = Open(); } catch (Exception) { }
            }
        }

        /// <summary>A frame ends when its length is known from the function code, or after 50 ms of silence.</summary>
        void Serve()
        {
            var frame = new List<byte>();
            while (!_stop)
            {
                byte b;
                // The 50 ms silence that ends a frame here is far longer than the Modbus RTU rule
                // of 3.5 character times, which is under a millisecond at 115200 baud. So for
                // function codes that Length cannot size, a frame ends only after 50 ms with no
                // byte, and a gap shorter than that inside a frame is not taken as its end.
                if (_rx.TryTake(out b, frame.Count == 0 ? 500 : 50))
                {
                    frame.Add(b);
                    int need = Length(frame);
                    if (need > 0 && frame.Count >= need) { Handle(frame.ToArray()); frame.Clear(); }
                }
                else if (frame.Count > 0) { Handle(frame.ToArray()); frame.Clear(); }
            }
        }

        static int Length(List<byte> f)
        {
            if (f.Count < 2) return 0;
            switch (f[1])
            {
                case 3: case 4: case 6: return 8;
                case 16: return f.Count < 7 ? 0 : 9 + f[6];
                case 0x14: return f.Count < 4 ? 0 : 6 + (f[2] << 8 | f[3]);
                default: return 0;
            }
        }

        void Handle(byte[] f)
        {
            if (f.Length < 4) return;
            ushort crc = Device.Crc16(f, 0, f.Length - 2);
            if (f[f.Length - 2] != (byte)crc || f[f.Length - 1] != (byte)(crc >> 8)) return;   // bad CRC: stay silent
            byte[] pdu = new byte[f.Length - 3];
            Array.Copy(f, 1, pdu, 0, pdu.Length);
            byte[] reply = _dev.Process(f[0], pdu);
            if (reply == null || f[0] == 0) return;                                 // silent unit or broadcast
            byte[] o = new byte[reply.Length + 3];
            o[0] = f[0];
            reply.CopyTo(o, 1);
            crc = Device.Crc16(o, 0, o.Length - 2);
            o[o.Length - 2] = (byte)crc; o[o.Length - 1] = (byte)(crc >> 8);
            try { _out.Write(o, 0, o.Length); _out.Flush(); } catch (Exception ex) { Console.Error.WriteLine("rtu write: " + ex.Message); }
        }

        public void Dispose()
        {
            _stop = true;
            try { _port.Dispose(); _out.Dispose(); } catch (Exception) { }
        }
    }
}

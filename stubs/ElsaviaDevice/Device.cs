// Stand-in for the ELSAVIA-COM hardware (not part of the product): the ELSAVIA-COM vibration sensor, the TriVibe
// relay board (unit 252) with its ELSAVIA DB sensor (unit 253, reached only in the board's master mode) and the
// bootloader of each of them. Own code, written from the register map the programs use (see gaps/lib.md section 2,
// gaps/002.md section 4, gaps/006.md section 1). Every unit id that is asked gets a register bank with defaults.
using System;
using System.Collections.Generic;
using System.IO;

namespace ElsaviaDevice
{
    /// <summary>One Modbus slave: application registers, bootloader registers and a 1 MiB flash.</summary>
    public class Unit
    {
        public const int Regs = 2000;                 // 40001..42000 (and 30001..32000 for function 04)
        public const int FlashSize = 1024 * 1024;
        public const uint FlashStart = 0x8000, SectorSize = 0x1000, BlockSize = 512, BlockOffset = 64;

        public int Id;
        public readonly ushort[] App = new ushort[Regs];
        public readonly ushort[] Boot = new ushort[Regs];
        public readonly byte[] Flash = new byte[FlashSize];
        public bool InLoader, LoaderBlocked, ImageValid = true;
        public DateTime LoaderUntil, MasterUntil = DateTime.MinValue;
        public ushort[] Samples;
        public int Cursor;
        public DateTime CaptureReadyAt = DateTime.MaxValue;
        public bool IsBoard => Id == 252;
        public ushort[] Bank => InLoader ? Boot : App;
        public Unit() { for (int i = 0; i < FlashSize; i++) Flash[i] = 0xFF; }
    }

    /// <summary>The register banks of every unit and the Modbus function handling shared by the TCP and RTU servers.</summary>
    public class Device
    {
        public readonly Dictionary<int, Unit> Units = new Dictionary<int, Unit>();
        public bool AirVibe;
        public int LoaderId = 2, Revision = 12;
        public int LoaderWindowMs = 8000;
        public string FlashDump;
        readonly object _lock = new object();
        readonly DateTime _start = DateTime.Now;
        readonly Random _rnd = new Random(1);
        static readonly double[] AxisHz = { 100, 200, 300 }, AxisAmp = { 4000, 3000, 2000 };

        public Unit Get(int id)
        {
            lock (_lock)
            {
                Unit u;
                if (!Units.TryGetValue(id, out u)) { u = new Unit { Id = id }; Defaults(u); Units[id] = u; }
                return u;
            }
        }

        void Defaults(Unit u)
        {
            ushort[] r = u.App;
            Array.Clear(r, 0, r.Length);
            uint serial = (uint)(1000000 + u.Id);
            r[0] = (ushort)(u.IsBoard ? 0x0105 : ((AirVibe ? 42 : 3) << 8 | Revision));
            r[2] = 1;                                   // 40003 status: done
            r[14] = 1;                                  // 40015 system mode
            SetSerial(u, serial);
            if (u.IsBoard)
            {
                r[40] = 1; r[44] = 1;                   // 40041/40045 relay startup delays (s)
                r[49] = 1;                              // 40050 current loop on
                SetFloat(r, 50, 1.0f);                  // 40051-52 20 mA full scale (ips)
                return;
            }
            for (int i = 0; i < 6; i++) SetFloat(r, 299 + 2 * i, 100.0f);   // 40300-311 sensitivities mV/g
            r[311] = 5;                                 // 40312 trip delay
            for (int i = 0; i < 6; i++) r[352 + i] = 32768;                  // 40353-358 zero levels
            r[361] = 1; r[365] = 1;                     // 40362/40366 buffer modes
            r[366] = 1;                                 // 40367 sensor type
            r[367] = (ushort)u.Id;                      // 40368 RTU
            r[372] = 1800;                              // 40373 machine speed
            r[373] = 1;                                 // 40374 sensor mode
            r[375] = 10000; r[376] = 20;                // 40376/40377 low/high pass x10
            r[390] = 1;                                 // 40391 reset counter
            if (AirVibe) { r[1099] = 105; r[1100] = 20; r[1101] = 2; r[1102] = 0; }   // 41100-41103
        }

        static void SetSerial(Unit u, uint serial)
        {
            u.App[26] = (ushort)(serial >> 16); u.App[27] = (ushort)serial;          // 40027-28
            u.App[38] = (ushort)(serial >> 16); u.App[39] = (ushort)serial;          // 40039-40
        }

        public static void SetFloat(ushort[] r, int a, float v)
        {
            uint bits = BitConverter.ToUInt32(BitConverter.GetBytes(v), 0);
            r[a] = (ushort)(bits >> 16); r[a + 1] = (ushort)bits;                   // ABCD: high word first
        }

        /// <summary>Handles one request PDU for a unit; returns the reply PDU, or null when the unit stays silent.</summary>
        public byte[] Process(byte unitId, byte[] pdu)
        {
            lock (_lock)
            {
                foreach (Unit x in new List<Unit>(Units.Values)) Tick(x);
                if (unitId == 253 && Get(252).MasterUntil < DateTime.Now)
                    return null;                        // the DB sensor is behind the board: only in master mode
                Unit u = Get(unitId);
                byte fc = pdu[0];
                int addr = pdu.Length >= 3 ? pdu[1] << 8 | pdu[2] : 0;
                int val = pdu.Length >= 5 ? pdu[3] << 8 | pdu[4] : 0;
                if (fc == 3 || fc == 4)
                {
                    if (pdu.Length != 5 || val < 1 || val > 125) return Error(fc, 3);
                    if (addr + val > Unit.Regs) return Error(fc, 2);
                    byte[] reply = new byte[2 + 2 * val];
                    reply[0] = fc; reply[1] = (byte)(2 * val);
                    for (int i = 0; i < val; i++)
                    {
                        int v = Read(u, addr + i);
                        reply[2 + 2 * i] = (byte)(v >> 8); reply[3 + 2 * i] = (byte)v;
                    }
                    if (!u.InLoader && !u.IsBoard && addr <= 171 && addr + val > 50) u.Cursor += val;
                    return reply;
                }
                if (fc == 6)
                {
                    if (pdu.Length != 5) return Error(fc, 3);
                    if (addr >= Unit.Regs) return Error(fc, 2);
                    Write(u, addr, (ushort)val);
                    return (byte[])pdu.Clone();
                }
                if (fc == 16)
                {
                    if (pdu.Length < 6 || val < 1 || val > 123 || pdu[5] != 2 * val || pdu.Length != 6 + 2 * val) return Error(fc, 3);
                    if (addr + val > Unit.Regs) return Error(fc, 2);
                    for (int i = 0; i < val; i++)
                        Write(u, addr + i, (ushort)(pdu[6 + 2 * i] << 8 | pdu[7 + 2 * i]));
                    return new byte[] { fc, pdu[1], pdu[2], pdu[3], pdu[4] };
                }
                return Error(fc, 1);
            }
        }

        static byte[] Error(byte fc, byte code) { return new byte[] { (byte)(fc | 0x80), code }; }

        // ---- application and bootloader state ----

        void Tick(Unit u)
        {
            if (u.InLoader && !u.LoaderBlocked && DateTime.Now > u.LoaderUntil)
                BootApp(u);
        }

        void Reset(Unit u)
        {
            u.InLoader = true; u.LoaderBlocked = false;
            u.LoaderUntil = DateTime.Now.AddMilliseconds(LoaderWindowMs);
            Array.Clear(u.Boot, 0, Unit.Regs);
            u.Boot[0] = (ushort)((u.IsBoard ? 9 : LoaderId) << 8 | 1);
            for (int i = 32; i < 40; i++) u.Boot[i] = 0xFFFF;                       // 40033-40040 uid
            u.Boot[38] = u.App[38]; u.Boot[39] = u.App[39];                        // uidl = serial
            u.Boot[2] = 1;
        }

        /// <summary>The loader hands over to the application if the flash holds a valid image (or the factory one is intact).</summary>
        void BootApp(Unit u)
        {
            byte[] f = u.Flash;
            int s = (int)Unit.FlashStart;
            bool uaiib = BitConverter.ToUInt32(f, s) == 0xA500FF5A && BitConverter.ToUInt16(f, s + 62) == Crc16(f, s, 62);
            if (uaiib)
            {
                uint size = BitConverter.ToUInt32(f, s + 4), at = BitConverter.ToUInt32(f, s + 12);
                uaiib = (ulong)at + size <= Unit.FlashSize && BitConverter.ToUInt16(f, s + 8) == Crc16(f, (int)at, (int)size);
            }
            if (!uaiib && !u.ImageValid) { u.LoaderBlocked = true; return; }
            u.InLoader = false;
            u.App[2] = 1;
            if (!uaiib) { MoveUnit(u); return; }
            u.ImageValid = true;
            uint uidl = BitConverter.ToUInt32(f, s + 28);
            if (uidl != 0xFFFFFFFF) SetSerial(u, uidl);
            ushort rtu = BitConverter.ToUInt16(f, s + 56);
            if (rtu >= 1 && rtu <= 247) u.App[367] = rtu;
            MoveUnit(u);
        }

        /// <summary>After a restart the sensor answers on the RTU stored in 40368.</summary>
        void MoveUnit(Unit u)
        {
            int rtu = u.App[367];
            if (u.IsBoard || rtu == u.Id || rtu < 1 || rtu > 247) return;
            Units.Remove(u.Id);
            u.Id = rtu;
            Units[rtu] = u;
        }

        int Read(Unit u, int a)
        {
            if (u.InLoader) return u.Boot[a];
            double t = (DateTime.Now - _start).TotalSeconds;
            switch (a)
            {
                case 5: return (int)(t / 60) % 60;                                 // 40006-08 uptime
                case 6: return (int)(t / 3600) % 24;
                case 7: return (int)(t / 86400);
                case 31:                                                           // 40032 temperature
                    int tenths = (int)Math.Round(235 + 3 * Math.Sin(t / 30));
                    return AirVibe && !u.IsBoard ? (ushort)(short)tenths : (tenths < 0 ? 0x8000 | -tenths : tenths);
            }
            if (u.IsBoard)
            {
                if (a >= 172 && a < 184)                                           // 40173-184 live data floats
                {
                    var live = new ushort[12];
                    for (int i = 0; i < 3; i++)
                    {
                        double v = (2.0 + i * 0.5) * (1 + 0.2 * Math.Sin(2 * Math.PI * t / 20 + i));   // mm/s
                        SetFloat(live, 6 + 2 * i, (float)v);
                        SetFloat(live, 2 * i, (float)(2 * Math.PI * AxisHz[i] * v));                  // mm/s^2
                    }
                    return live[a - 172];
                }
                return u.App[a];
            }
            if (a == 34)                                                           // 40035 capture status
                return u.Samples == null ? 0 : DateTime.Now < u.CaptureReadyAt ? 2 : 1;
            if (a >= 50 && a <= 171)                                               // 40051-172 data window
            {
                int i = u.Cursor + a - 50;
                return u.Samples != null && i < u.Samples.Length ? u.Samples[i] : 0;
            }
            return u.App[a];
        }

        void Write(Unit u, int a, ushort v)
        {
            if (u.InLoader) { WriteLoader(u, a, v); return; }
            u.App[a] = v;
            if (u.IsBoard && a == 12)                                              // 40013 master-mode timeout (s)
                u.MasterUntil = v == 0 ? DateTime.MinValue : DateTime.Now.AddSeconds(v);
            if (a == 33 && v == 1 && !u.IsBoard) StartCapture(u);                  // 40034 start capture
            if (a != 1) return;
            u.App[2] = 1;                                                          // 40002 command -> 40003 done
            if (v == 1 || v == 0xD903 && !u.IsBoard) { Reset(u); return; }          // reset / restart firmware
            if (v == 65000) { Reset(u); u.LoaderBlocked = true; return; }          // unblock loader
            if (v == 0xD903 && u.IsBoard) u.MasterUntil = DateTime.MinValue;       // SET ARP ends master mode
            if (v == 3) u.Cursor = u.App[18] << 16 | u.App[19];                    // LOAD_DATA from 40019-20
            if (v == 0x30A2 && u.App[298] == 0x30A2)                               // erase configuration
            {
                ushort h = u.App[26], l = u.App[27];
                Defaults(u);
                SetSerial(u, (uint)(h << 16 | l));
            }
        }

        void StartCapture(Unit u)
        {
            int time = u.App[35], n = u.App[36] << 16 | u.App[37], code = u.App[32];
            if (time == 0 || n == 0 || n > 262144) { u.Samples = null; return; }
            int single = code == 1 || code == 8 || code == 0xB ? 0 : code == 2 || code == 7 || code == 0xA ? 1 : code == 3 || code == 9 || code == 0xC ? 2 : -1;
            int[] axes = AirVibe && single >= 0 ? new[] { single } : new[] { 0, 1, 2 };
            double rate = AirVibe ? 20000 : n * 1000.0 / time;                  // an AirVibe samples at 20 kHz
            u.Samples = new ushort[n * axes.Length];
            for (int k = 0; k < axes.Length; k++)
                for (int i = 0; i < n; i++)
                {
                    double y = (AirVibe ? 0 : 32768) + AxisAmp[axes[k]] * Math.Sin(2 * Math.PI * AxisHz[axes[k]] * i / rate) + _rnd.Next(-40, 41);
                    u.Samples[k * n + i] = AirVibe ? (ushort)(short)y : (ushort)Math.Max(0, Math.Min(65535, y));   // AirVibe: signed milli-g
                }
            u.Cursor = 0;
            u.CaptureReadyAt = DateTime.Now.AddMilliseconds(Math.Min(time, 2000));
        }

        // ---- bootloader: 40041 command, 40042 status, 40043-44 address, 40045-46 length, 40047.. data, 40559 CRC ----

        void WriteLoader(Unit u, int a, ushort v)
        {
            ushort[] b = u.Boot;
            b[a] = v;
            if (a == 1)
            {
                b[2] = 1;
                if (v == 1 && (b[42] << 16 | b[43]) == Unit.FlashStart) BootApp(u);   // run user application
                else if (v == 1) Reset(u);
                else if (v == 65000) u.LoaderBlocked = true;
                return;
            }
            if (a != 40) return;
            uint addr = (uint)(b[42] << 16 | b[43]), len = (uint)(b[44] << 16 | b[45]);
            bool inData = len <= 2 * 512, inFlash = addr + (ulong)len <= Unit.FlashSize;
            bool ok = true;
            switch (v)
            {
                case 1:                                                            // read flash into the data registers
                    if (ok = inData && inFlash)
                        for (int i = 0; i < len; i += 2)
                            b[46 + i / 2] = (ushort)(u.Flash[addr + i] | (i + 1 < len ? u.Flash[addr + i + 1] << 8 : 0xFF00));
                    break;
                case 2:                                                            // program flash (bits only go 1 -> 0)
                    if (ok = inData && inFlash && addr >= Unit.FlashStart)
                    {
                        u.LoaderBlocked = true;                                    // flash work keeps the loader running
                        byte[] d = DataBytes(b, (int)len);
                        for (int i = 0; i < len; i++) u.Flash[addr + i] &= d[i];
                        Dump(u);
                    }
                    break;
                case 5:                                                            // erase one sector
                    if (ok = addr % Unit.SectorSize == 0 && addr >= Unit.FlashStart && addr < Unit.FlashSize)
                    {
                        for (uint i = 0; i < Unit.SectorSize; i++) u.Flash[addr + i] = 0xFF;
                        u.ImageValid = false;
                        u.LoaderBlocked = true;
                        Dump(u);
                    }
                    break;
                case 6:                                                            // CRC of a flash range
                    if (ok = inFlash) b[558] = Crc16(u.Flash, (int)addr, (int)len);
                    break;
                case 7:                                                            // chip geometry
                    byte[] g = Geometry();
                    for (int i = 0; i < 32; i++) b[46 + i] = (ushort)(g[2 * i] | g[2 * i + 1] << 8);
                    break;
                case 8: BootApp(u); break;                                         // run user application
                case 9:                                                            // CRC of the data registers
                    if (ok = inData) b[558] = Crc16(DataBytes(b, (int)len), 0, (int)len);
                    break;
                case 10:                                                           // store serial number (uidl)
                    SetSerial(u, (uint)(b[38] << 16 | b[39]));
                    break;
                default: ok = false; break;
            }
            b[41] = (ushort)(ok ? 1 : 3);
        }

        static byte[] DataBytes(ushort[] b, int len)
        {
            byte[] d = new byte[len];
            for (int i = 0; i < len; i++) d[i] = (byte)(i % 2 == 0 ? b[46 + i / 2] : b[46 + i / 2] >> 8);
            return d;
        }

        static byte[] Geometry()
        {
            var g = new byte[64];
            uint[] fields = { 0x4F454731, Unit.FlashStart, Unit.FlashSize, Unit.SectorSize, 0x20000000, 0x20010000, Unit.BlockSize, Unit.BlockOffset,
                              0xFFFFFFFF, 0xFFFFFFFF, 0xFFFFFFFF, 0xFFFFFFFF, 0xFFFFFFFF, 0xFFFFFFFF, 0xFFFFFFFF };
            for (int i = 0; i < fields.Length; i++) BitConverter.GetBytes(fields[i]).CopyTo(g, 4 * i);
            BitConverter.GetBytes((uint)Crc16(g, 0, 60)).CopyTo(g, 60);
            return g;
        }

        void Dump(Unit u)
        {
            if (FlashDump == null) return;
            try { File.WriteAllBytes(FlashDump.Replace("{unit}", u.Id.ToString()), u.Flash); }
            catch (Exception ex) { Console.Error.WriteLine("flash dump: " + ex.Message); }
        }

        /// <summary>CRC-16/MODBUS (polynomial 0xA001, start 0xFFFF).</summary>
        public static ushort Crc16(byte[] data, int offset, int len)
        {
            ushort crc = 0xFFFF;
            for (int i = offset; i < offset + len; i++)
            {
                crc ^= data[i];
                for (int k = 0; k < 8; k++) crc = (ushort)((crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1);
            }
            return crc;
        }
    }
}

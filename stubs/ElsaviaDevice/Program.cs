// Stand-in for the ELSAVIA-COM hardware (not part of the product): the ELSAVIA-COM vibration sensor (any unit id,
// default 2), the TriVibe relay board (unit 252) with its ELSAVIA DB sensor (unit 253) and their bootloaders, served
// as Modbus TCP on 127.0.0.1 and/or Modbus RTU on a serial device path (e.g. one end of a socat pty pair).
//   mono bin/ElsaviaDevice.exe --tcp 5020 [--rtu /tmp/x1] [--airvibe] [--baud 115200] [--loader-id 2]
//                              [--loader-window 8000] [--flash-dump /tmp/flash_{unit}.bin]
using System;
using System.Diagnostics;
using System.Threading;

namespace ElsaviaDevice
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var dev = new Device();
            int tcp = -1, baud = 0;
            string rtu = null;
            for (int i = 0; i < args.Length; i++)
            {
                string next = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--tcp": tcp = int.Parse(next); i++; break;
                    case "--rtu": rtu = next; i++; break;
                    case "--baud": baud = int.Parse(next); i++; break;
                    case "--airvibe": dev.AirVibe = true; break;
                    case "--loader-id": dev.LoaderId = int.Parse(next); i++; break;
                    case "--loader-window": dev.LoaderWindowMs = int.Parse(next); i++; break;
                    case "--flash-dump": dev.FlashDump = next; i++; break;
                    default:
                        Console.Error.WriteLine("usage: ElsaviaDevice.exe --tcp PORT [--rtu PATH] [--airvibe] [--baud N] [--loader-id N] [--loader-window MS] [--flash-dump PATH]");
                        return 2;
                }
            }
            if (tcp < 0 && rtu == null) { Console.Error.WriteLine("give --tcp PORT and/or --rtu PATH"); return 2; }
            if (tcp >= 0)
                Console.WriteLine("ElsaviaDevice: Modbus TCP on 127.0.0.1:" + new TcpServer(dev, tcp).Port);
            if (rtu != null)
            {
                if (baud > 0)   // a real serial line needs its speed; on a pty this changes nothing
                    try { Process.Start("stty", "-F " + rtu + " " + baud + " raw -echo").WaitForExit(); } catch (Exception) { }
                new RtuServer(dev, rtu);
                Console.WriteLine("ElsaviaDevice: Modbus RTU on " + rtu);
            }
            Console.WriteLine(dev.AirVibe ? "Sensor: AirVibe (firmware id 42)" : "Sensor: TriVibe-type (firmware id 3); TriVibe board on unit 252, DB sensor on unit 253");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}

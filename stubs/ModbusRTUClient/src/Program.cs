// Stand-in for ModbusRTUClient.exe, the external Modbus RTU client program that ElsaviaComLaunchPad's
// "Modbus Client" button starts from the install folder. It is not part of this product and not in the repo.
// Like the real one it carries the resource string RegistryPath (ModbusRTUClient.Properties.Resources), the
// HKCU key under which the launch pad looks for LastOpenfile. It records the arguments it was started with
// (one line, tab-separated, appended to the file named by MODBUSRTUCLIENT_ARGS_LOG, else to
// ModbusRTUClient.args.log beside the exe) and shows them in a small window.
using System;
using System.IO;
using System.Windows.Forms;

namespace ModbusRTUClient
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            string log = Environment.GetEnvironmentVariable("MODBUSRTUCLIENT_ARGS_LOG");
            if (string.IsNullOrEmpty(log))
                log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ModbusRTUClient.args.log");
            File.AppendAllText(log, string.Join("\t", args) + Environment.NewLine);

            var form = new Form { Text = "ModbusRTUClient (stand-in)", Width = 520, Height = 160 };
            form.Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                Text = args.Length == 0 ? "Started without a file." : "Started with: " + string.Join(" ", args),
            });
            Application.Run(form);
        }
    }
}

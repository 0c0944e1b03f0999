/*
 * Holds the options for reaching a Modbus device either as a TCP client or over a serial port,
 * plus timeouts and a protocol number shared by both; IsModbusTcpClient tells which group applies.
 */
using System.IO.Ports;

namespace GalroRa.ElsaviaComDevice.Helpers
{
    public class ConnectionSettings
    {
        public bool IsModbusTcpClient;

        public int RtuNumber;

        //
        // serial settings
        //
        public string SerialPortName;
        public int SerialBaudRate;
        public Parity SerialParity;
        public int SerialDataBits;
        public StopBits SerialStopBits;
        public Handshake SerialHandshakeMode;
        public int InterPacketDelay;
        public int InterCharacterDelay;

        //
        // tcp settings
        //
        public string IPAddress;
        public int TcpPort;

        //
        // common settings
        //
        public int ConnectionTimeout, ReadTimeout, WriteTimeout;
        public int ModbusProtocol;

        public ConnectionSettings()
        {
            IsModbusTcpClient = true;
            RtuNumber = 2;

            SerialPortName = "COM1";
            SerialBaudRate = 115200;
            // Together with the data bits, stop bits and handshake below this gives the common 8N1
            // framing with no flow control.
            SerialParity = Parity.None;
            SerialDataBits = 8;
            SerialStopBits = StopBits.One;
            SerialHandshakeMode = Handshake.None;
            InterPacketDelay = 0;
            InterCharacterDelay = 0;

            IPAddress = "192.168.1.240";
            // Port 502 is the registered Modbus TCP port.
            TcpPort = 502;

            ConnectionTimeout = 10000;
            ReadTimeout = 10000;
            WriteTimeout = 10000;

            ModbusProtocol = 0;
        }

    }
}

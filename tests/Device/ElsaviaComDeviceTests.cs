/*
 * Tests the sensor driver against an in-process StandIn, reached over TCP at RTU 2. xUnit builds a
 * new instance for each test, so every test gets its own StandIn on its own port and a driver that
 * is already connected. The tests cover identification, the configuration and alarm registers, one
 * waveform capture checked by its dominant frequencies, and a polling loop that must stop raising
 * events once stopped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GalroRa.ElsaviaComDevice.Constants;
using GalroRa.ElsaviaComDevice.Helpers;
using Xunit;
using Sensor = GalroRa.ElsaviaComDevice.ElsaviaComDevice;

namespace ElsaviaCom.Tests.Device
{
    /// <summary>004's ElsaviaComDevice driver against the device stand-in over Modbus TCP (sensor RTU 2).</summary>
    public sealed class ElsaviaComDeviceTests : IDisposable
    {
        readonly StandIn _dev = new StandIn();
        readonly Sensor _sensor = new Sensor();

        public ElsaviaComDeviceTests()
        {
            // The port is the one StandIn's TcpServer reports after binding to port 0.
            _sensor.CommSettings = new ConnectionSettings { IPAddress = "127.0.0.1", TcpPort = _dev.Port, ReadTimeout = 3000 };
            _sensor.Connect();
        }

        /// <summary>
        /// The driver's polling and connection are shut down before the StandIn they talk to is
        /// disposed.
        /// </summary>
        public void Dispose() { _sensor.KillPolling(); _sensor.Disconnect(); _dev.Dispose(); }

        [Fact]
        public void ConnectsAndIdentifiesTheSensor()
        {
            Assert.True(_sensor.Connected);
            _sensor.ReadSensorFirmwareIdAndRev(2, out int id, out int rev);
            // Comparing tuples checks the firmware id and the revision in a single assertion.
            Assert.Equal((FirmwareId.TriVibeSensor, 12), (id, rev));
            _sensor.ReadSensorSerial(2, out int serial);
            Assert.Equal(1000002, serial);
            Assert.Equal(SensorTypes.ST_2G2G, _sensor.ReadSensorType(2));
            Assert.Equal(SensorModes.COLLECT, _sensor.ReadSensorMode(2));
        }

        [Fact]
        public void WritesAndReadsTheSensorConfiguration()
        {
            // Every value here is a binary fraction that a float holds exactly, so the dictionary
            // can be compared for exact equality after the round trip.
            var sens = new Dictionary<Axis, float> { { Axis.A1S1, 98.5f }, { Axis.A2S1, 101f }, { Axis.A3S1, 99.25f }, { Axis.A1S2, 10f }, { Axis.A2S2, 10.5f }, { Axis.A3S2, 11f } };
            _sensor.WriteSensitivityInfo(2, sens);
            Assert.Equal(sens, _sensor.ReadSensitivityInfo(2));
            _sensor.WriteSensorFilterValues(2, 2.5, 1000);
            _sensor.ReadSensorFilterValues(2, out double hipass, out double lopass);
            // The low-pass value is written as the int 1000 and read back as the double 1000.0.
            Assert.Equal((2.5, 1000.0), (hipass, lopass));
            _sensor.WriteSensorType(2, SensorTypes.ST_20G2G);
            Assert.Equal(SensorTypes.ST_20G2G, _sensor.ReadSensorType(2));
        }

        [Fact]
        public void WritesAndReadsAlarmInfos()
        {
            var alarms = new List<AlarmCfg>
            {
                new AlarmCfg { Type = Sensor.ELSAVIA_ALARM_VELOCITY, Low = 1, High = 7.1f, HighHigh = 11.2f, Deadband = 0.5f },
                new AlarmCfg { Type = Sensor.ELSAVIA_ALARM_ACCELERATION, Low = 0.5f, High = 2, HighHigh = 4, Deadband = 0.1f },
                new AlarmCfg { Type = Sensor.ELSAVIA_ALARM_NOT_SET },
                new AlarmCfg { Type = Sensor.ELSAVIA_ALARM_TEMPERATURE, Low = 32, High = 158, HighHigh = 185, Deadband = 3.6f },
            };
            // The alarm write sits between UnlockConfigRegisters and LockConfigRegisters.
            _sensor.UnlockConfigRegisters(2);
            _sensor.WriteAlarmInfos(2, 1, alarms, 7);
            _sensor.LockConfigRegisters(2);

            var read = new List<AlarmCfg>();
            // ReadAlarmInfos returns the 7 that was passed as the last argument of
            // WriteAlarmInfos.
            Assert.Equal(7, _sensor.ReadAlarmInfos(2, 1, read));
            // The axis read back follows each slot's type: velocity gives 1, acceleration 2, an
            // unset slot 0, and temperature ELSAVIA_ALARM_AXIS_T.
            Assert.Equal(new[] { 1, 2, 0, Sensor.ELSAVIA_ALARM_AXIS_T }, read.Select(a => a.Axis));
            Assert.Equal((7.1f, 11.2f), (read[0].High, read[0].HighHigh));
            Assert.Equal(-100000f, read[2].Low);                                          // a slot not set is opened wide
            // 158 °F is (158 - 32) * 5 / 9 = 70 °C, so the converted value must come back to 158
            // within 3 decimal places.
            Assert.Equal(158, read[3].High, 3);                                          // °F -> °C on the device -> °F
        }

        /// <summary>Frequency (Hz) of the largest DFT bin of one axis block.</summary>
        static double Dominant(List<double> data, int start, int n, double rate)
        {
            // The block mean is subtracted so a DC offset cannot win. Bin 0 and everything from
            // n/2 up are skipped.
            double mean = data.Skip(start).Take(n).Average(), best = 0;
            int bestK = 0;
            for (int k = 1; k < n / 2; k++)
            {
                double re = 0, im = 0;
                for (int i = 0; i < n; i++)
                {
                    re += (data[start + i] - mean) * Math.Cos(2 * Math.PI * k * i / n);
                    im += (data[start + i] - mean) * Math.Sin(2 * Math.PI * k * i / n);
                }
                // The strict '>' keeps the lowest bin when two bins tie. An all-constant block
                // leaves bestK at 0 and returns 0 Hz.
                if (re * re + im * im > best) { best = re * re + im * im; bestK = k; }
            }
            // Each bin is rate / n Hz wide. With n = 1024 and rate = 1280, a peak at k = 80 gives
            // 100 Hz.
            return bestK * rate / n;
        }

        [Fact]
        public void OneCaptureReturnsTheSensorsWaveforms()
        {
            var spi = new SensorPollInfo { Rtu = 2, Axis = Axis.A123_S1 };             // Fmax 500, Fres 1.25: 1024 samples in 800 ms
            // The order matters: set the parameters, start the capture, wait until the data is
            // ready, then read.
            _sensor.SetCapturingParameters(spi);
            _sensor.StartCapturingData(spi);
            _sensor.WaitDataIsReady(2);
            List<double> data = _sensor.ReadData(null, spi);
            int n = spi.Samples;
            // Samples per second from the capture length: 1024 * 1000 / 800 ms = 1280.
            double rate = n * 1000.0 / spi.Time;
            // A123_S1 returns the three axes one after another, each block n samples long.
            Assert.Equal(3 * n, data.Count);
            // The blocks start at 0, n and 2n. 100, 200 and 300 Hz land exactly on bins 80, 160
            // and 240.
            Assert.Equal(new[] { 100.0, 200.0, 300.0 }, new[] { 0, 1, 2 }.Select(ax => Dominant(data, ax * n, n, rate)));

            spi.Axis = Axis.A2S1;                                                         // one axis: LOAD_DATA at offset n
            List<double> axis2 = _sensor.ReadData(null, spi);
            // No new capture is started, so the single-axis read must equal the middle block of
            // the three-axis read.
            Assert.Equal(data.Skip(n).Take(n), axis2);
        }

        [Fact]
        public void PollingRaisesDataAndTemperatureUntilStopped()
        {
            int data = 0;
            double temperature = double.NaN;
            // Only events that carry all three axes are counted. The count is raised with
            // Interlocked because the test thread reads it while events are still arriving.
            _sensor.DataReceived += (s, e) => { if (e.Data.Count == 3 * e.Sensor.Samples) Interlocked.Increment(ref data); };
            _sensor.TemperatureReceived += (s, e) => temperature = e.Temperature;
            _sensor.SensorToPoll = new SensorPollInfo { Rtu = 2, Axis = Axis.A123_S1 };
            _sensor.StartPolling();
            // The wait is capped at 200 × 100 ms = 20 s.
            for (int i = 0; i < 200 && double.IsNaN(temperature); i++) Thread.Sleep(100);  // temperature after 5 s
            Assert.InRange(temperature, 20, 27);
            Assert.True(data > 0);
            Assert.True(_sensor.IsBusy);

            _sensor.StopPolling();
            // Polling gets up to 10 s to wind down after StopPolling.
            for (int i = 0; i < 100 && _sensor.IsBusy; i++) Thread.Sleep(100);
            Assert.False(_sensor.IsBusy);
            int stoppedAt = data;
            Thread.Sleep(2500);
            // The count must not change during 2.5 s after polling stopped.
            Assert.Equal(stoppedAt, data);
        }
    }
}

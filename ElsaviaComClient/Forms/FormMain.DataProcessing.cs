/*
 * Turns polled sensor samples into chart data, on-screen readings and FFT column charts, and
 * writes a tab-separated CSV log. CalculateAndUpdateChartsData filters the samples through
 * ApplyFilter, decimates them, and gets acceleration, velocity, displacement and a spectrum from
 * SignalProcessing. It then fills the chart lists, updates the labels, and stores the spectrum in
 * the _AccelFFTData slot for its axis. UpdateFFTCharts and SaveDataToFile later read those three
 * slots. SetupFftCharts must create the chart controls before UpdateFftChartsLayout or
 * UpdateFFTCharts can place or fill them, because both walk _ctrlTabFftData.Controls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using GalroRa.ElsaviaComClient.Configuration;
using GalroRa.ElsaviaComClient.Helpers;
using GalroRa.ElsaviaComDevice.Constants;
using GalroRa.ElsaviaComDevice.Helpers;
using GalroRa.ElsaviaComSignalProcessing;
using Axis = GalroRa.ElsaviaComDevice.Constants.Axis;

namespace GalroRa.ElsaviaComClient.Forms
{
	public partial class FormMain : Form
    {
		/// <summary>
		/// Each call writes a new file named after the current time, down to milliseconds.
		/// FileMode.CreateNew throws IOException if that name already exists. SamplesPerAxis sets
		/// the number of data rows, so each non-null raw array must hold at least that many values.
		/// </summary>
		private void SaveDataToFile(int SamplesPerAxis)
        {
            var dt = DateTime.Now;
            var dataByAxis = _RawDataBuffer.data;

            // Make sure that directory exists
            var logPath = _Cfg.LogFilePath;
            // A blank or whitespace-only serial number goes into an "anonymous" folder. A save at
            // 14:05:09.042 ends in the file name "14-05-09-042.csv" inside a yyyy-MM-dd folder.
            var logSubPath = $@"{logPath}\{(string.IsNullOrWhiteSpace(ctrlSerialNumber.Text) ? "anonymous" : ctrlSerialNumber.Text)}";
            var logDatePath = $@"{logSubPath}\{dt:yyyy-MM-dd}";
            var logTimeFileName = $@"{logDatePath}\{dt:HH-mm-ss-fff}.csv";
            // The three levels are checked top-down, so each parent folder exists before its child
            // is created.
            if (!Directory.Exists(logPath))
                Directory.CreateDirectory(logPath);
            if (!Directory.Exists(logSubPath))
                Directory.CreateDirectory(logSubPath);
            if (!Directory.Exists(logDatePath))
                Directory.CreateDirectory(logDatePath);

            using (var filestream = new FileStream(logTimeFileName, FileMode.CreateNew, FileAccess.Write))
            {
                using (TextWriter writer = new StreamWriter(filestream))
                {
                    // строка, задающая разделитель
                    var strLine = "sep=\t";
                    // A "sep=" first line tells spreadsheet programs such as Excel which delimiter
                    // to use, here a tab.
                    writer.WriteLine(strLine);
                    // Строка со временем опроса датчика
                    strLine = $"Time:\t{_lbTime.Text}\tseconds\tFreq Max:\t{_CurrentSensor.Fmax}\tHz\tFreq Res:\t{_CurrentSensor.Fres}\tHz\tSensor:\t{_ctrlSensor.Text}";
                    // This metadata row comes before the header, so readers of the file must skip
                    // two lines to reach the column names.
                    writer.WriteLine(strLine);
                    // Строка заголовков
                    strLine = "Axis 1 Raw\tAxis 1 Acceleration\tAxis 1 Velocity\tFrequency Bins\tAxis 1 FFT" +
                                              "\tAxis 2 Raw\tAxis 2 Acceleration\tAxis 2 Velocity\tFrequency Bins\tAxis 2 FFT" +
                                              "\tAxis 3 Raw\tAxis 3 Acceleration\tAxis 3 Velocity\tFrequency Bins\tAxis 3 FFT";
                    // Each axis gets five columns: raw, acceleration, velocity, bin frequency and
                    // FFT value.
                    writer.WriteLine(strLine);

                    // Пробуем прочитать исходные данные
                    var curX = dataByAxis.ContainsKey(Axis.A1S1) ? dataByAxis[Axis.A1S1] :
                               dataByAxis.ContainsKey(Axis.A1S2) ? dataByAxis[Axis.A1S2] : null;
                    // As for curX, each axis takes the S1 key if present, otherwise the S2 key,
                    // and is null if neither exists.
                    var curY = dataByAxis.ContainsKey(Axis.A2S1) ? dataByAxis[Axis.A2S1] :
                               dataByAxis.ContainsKey(Axis.A2S2) ? dataByAxis[Axis.A2S2] : null;
                    var curZ = dataByAxis.ContainsKey(Axis.A3S1) ? dataByAxis[Axis.A3S1] :
                               dataByAxis.ContainsKey(Axis.A3S2) ? dataByAxis[Axis.A3S2] : null;
                    // Вычисляем ускорение, скорость
                    var accelX = curX == null ? null : SignalProcessing.ConvertToAcceleration(curX);
                    // A missing axis stays null through conversion, and its raw, acceleration and
                    // velocity cells are written as empty strings.
                    var accelY = curY == null ? null : SignalProcessing.ConvertToAcceleration(curY);
                    var accelZ = curZ == null ? null : SignalProcessing.ConvertToAcceleration(curZ);
                    var velX = curX == null ? null : SignalProcessing.ConvertToVelocity(curX);
                    var velY = curY == null ? null : SignalProcessing.ConvertToVelocity(curY);
                    var velZ = curZ == null ? null : SignalProcessing.ConvertToVelocity(curZ);

                    // FFT  
                    var fftX = _AccelFFTData[0];
                    // Slot 0 holds the A1 spectrum, slot 1 A2 and slot 2 A3, each from the latest
                    // CalculateAndUpdateChartsData call for that axis. Each slot is expected to
                    // hold a list, which may be empty.
                    var fftY = _AccelFFTData[1];
                    var fftZ = _AccelFFTData[2];

                    // The row count follows SamplesPerAxis, not the spectrum lengths, so the FFT
                    // columns go blank once i passes a spectrum's Count.
                    for (var i = 0; i < SamplesPerAxis; i++)
                    {
                        // The bin frequency column is Fres * (i + 1). With Fres 2.5 Hz, row 0
                        // shows 2.5 and row 3 shows 10.
                        strLine = $"{(curY == null ? "" : curY[i].ToString())}\t" +
                                  $"{(accelY == null ? "" : accelY[i].ToString())}\t" +
                                  $"{(velY == null ? "" : velY[i].ToString())}\t" +
                                  $"{(fftY.Count > i ? (_CurrentSensor.Fres * (i + 1)).ToString() : "")}\t" +
                                  $"{(fftY.Count > i ? fftY[i].ToString() : "")}\t" +
                                  $"{(curX == null ? "" : curX[i].ToString())}\t" +
                                  $"{(accelX == null ? "" : accelX[i].ToString())}\t" +
                                  $"{(velX == null ? "" : velX[i].ToString())}\t" +
                                  $"{(fftX.Count > i ? (_CurrentSensor.Fres * (i + 1)).ToString() : "")}\t" +
                                  $"{(fftX.Count > i ? fftX[i].ToString() : "")}\t" +
                                  $"{(curZ == null ? "" : curZ[i].ToString())}\t" +
                                  $"{(accelZ == null ? "" : accelZ[i].ToString())}\t" +
                                  $"{(velZ == null ? "" : velZ[i].ToString())}\t" +
                                  $"{(fftZ.Count > i ? (_CurrentSensor.Fres * (i + 1)).ToString() : "")}\t" +
                                  $"{(fftZ.Count > i ? fftZ[i].ToString() : "")}";
                        writer.WriteLine(strLine);
                    }
                }
            }
		}

		/// <summary>
        ///  Подготавливает, рассчитывает и обновляет данные для графиков  - опрошенный датчик, ось,
        ///  время измерения и "сырые" данные.
        /// </summary>
        private void CalculateAndUpdateChartsData(SensorPollInfo si, Axis axis, DateTime time, List<double> data)
        {
            // A1 maps to 0 by default, A2 to 1 and A3 to 2. Any other axis value also lands in
            // slot 0.
            var axisIndex = 0;
            if (axis == Axis.A2) axisIndex = 1;
            if (axis == Axis.A3) axisIndex = 2;

            // The old spectrum list is emptied before it is replaced below, so any reference to it
            // taken earlier now sees no data.
            _AccelFFTData[axisIndex].Clear();

            List<double> analysis = null;

            // Low-pass runs before high-pass, and each ApplyFilter pass drops as many leading
            // samples as its filter has coefficients. With 1024 samples and 32 coefficients in
            // each filter, 992 samples remain after low-pass and 960 after high-pass.
            if (si.DoLowPassFiltering)
            {
                // Фильтрация низких частот
                data = ApplyFilter(data, _Cfg.LowPassFilterName);
            }
            if (si.DoHighPassFiltering)
            {
                // Фильтрация высоких частот
                data = ApplyFilter(data, _Cfg.HighPassFilterName);
            }

            // The factor is integer division of the current count by DecimationSamples, raised to
            // at least 1. For example, 960 / 256 gives 3, and 100 / 256 gives 0, which becomes 1.
            // A DecimationSamples of 0 would throw DivideByZeroException.
            if (si.DoDecimation)
            {
                // Прореживание сигнала
                var factor = data.Count / si.DecimationSamples;
                if (factor < 1) factor = 1;
                data = SignalProcessing.Decimation(data, factor);
            }

            // Обновляем информацию об активности фильтров
            UpdateFiltersStatus(si);

            // The windowing settings are set on SignalProcessing before CalculateAVD, so this
            // calculation uses this poll's choice.
            SignalProcessing.SetWindowingParameters(si.DoWindowing, si.WindowFunction);

            double Acceleration, Velocity, Displacement;

            analysis = new List<double>();

            // Of the list arguments, only the sixth, analysis, is supplied. Its contents after the
            // call are what Spectrum turns into this axis's FFT data.
            SignalProcessing.CalculateAVD(data,
                out Acceleration,
                out Velocity,
                out Displacement,
                (List<double>)null,
                analysis,
                null,
                null,
                null,
                null,
                null,
                null,
                null);

            // Получаем сигнал для FFT
            _AccelFFTData[axisIndex] = SignalProcessing.Spectrum(analysis);

            // NaN or infinite results become 0, so the stored values, charts and labels always get
            // a finite number.
            if (double.IsNaN(Acceleration) || double.IsInfinity(Acceleration))
                Acceleration = 0;

            if (double.IsNaN(Velocity) || double.IsInfinity(Velocity))
                Velocity = 0;

            if (double.IsNaN(Displacement) || double.IsInfinity(Displacement))
                Displacement = 0;

            // The stored values are taken before any unit conversion, so _VibrationAndTempValues
            // keeps the unconverted figures while charts and labels get the converted ones.
            _VibrationAndTempValues.Acceleration[axis] = Acceleration;
            _VibrationAndTempValues.Velocity[axis] = Velocity;
            _VibrationAndTempValues.Displacement[axis] = Displacement;
            _VibrationAndTempValues.IsAVDValid = true;

            // Conversion runs only when Units is Metric. In every other case the computed values
            // pass through unchanged.
            if (_Cfg.Units == Units.Metric)
            {
                Acceleration = Converter.ConvertAcceleration(Acceleration, _Cfg.Units);
                Velocity = Converter.ConvertVelocity(Velocity, _Cfg.Units);
                Displacement = Converter.ConvertDisplacement(Displacement, _Cfg.Units);
            }

            // "сырые" данные
            var chartKey = GetChartKey(si.Rtu, axis, SignalCharacteristic.RawData);
            // The raw-data list is rebuilt on every poll. The acceleration, velocity and
            // displacement lists below instead grow by one point per call.
            var lstChartData = _ChartData[chartKey];
            lstChartData.Clear();

            // Применяем фильтры для "сырых" данных, если выбраны соответствующие настройки
            if (_Cfg.ShowFilteredRawCharts)
            {
                SignalProcessing.FilterRawData(data);
            }

            // Составляем график "сырых" данных
            lstChartData.AddRange(data.Select(o => new ChartItem(new DateTime(), o)));
            // Raw points are timestamped from the poll time, one interval of ticks apart. Time
            // 1000 and Samples 2000 give 5000 ticks, which is 0.5 ms. For AirVibeSensor devices
            // the step is fixed at 700 ticks, which is 70 µs.
            var chartTime = time;
            var ticks = chartTime.Ticks;
            var interval = si.Time * 10000 / si.Samples;
            if (_DeviceType == FirmwareId.AirVibeSensor)
            {
                interval = 700;
            }
            for (var i = 0; i < lstChartData.Count; i++)
            {
                lstChartData[i].Time = chartTime;
                ticks += interval;
                chartTime = new DateTime(ticks);
            }

            // MiddleLevel is copied from SignalProcessing after this call's processing steps, so
            // it matches the latest computation.
            _RawChartData[chartKey].MiddleLevel = SignalProcessing.MiddleLevel;

            // Данные для графика ускорения
            chartKey = GetChartKey(si.Rtu, axis, SignalCharacteristic.Accelaration);
            // Each call appends one point stamped with the poll time, giving a time trend of the
            // per-poll values.
            _ChartData[chartKey].Add(new ChartItem(time, Acceleration));

            // Данные для графика скорости
            chartKey = GetChartKey(si.Rtu, axis, SignalCharacteristic.Velocity);
            _ChartData[chartKey].Add(new ChartItem(time, Velocity));

            // Данные для графика смещения
            chartKey = GetChartKey(si.Rtu, axis, SignalCharacteristic.Displacement);
            _ChartData[chartKey].Add(new ChartItem(time, Displacement));

            // The labels show the values after the optional unit conversion.
            UpdateSignalValuesOnForm(axis, Acceleration, Velocity, Displacement);
        }

        /// <summary>
        /// An unknown filter name returns the input list itself, unfiltered. Otherwise each sample
        /// passes through FirBasic, with zmem as the delay-line state. zmem is created fresh on
        /// every call, so no state carries over between polls.
        /// </summary>
        private List<double> ApplyFilter(List<double> data, string filterName)
        {
            var filter = _Cfg.GetFilterByName(filterName);
            if (filter == null)
                return data;

            var dataSize = filter.Coefficients.Length;
            var zmem = new double[dataSize * 2];
            var result = new List<double>();

            for (int i = 0; i < data.Count; i++)
            {
                var value = SignalProcessing.FirBasic(data[i], dataSize, filter.Coefficients, zmem);
                // The first N outputs are dropped while the delay line fills, so the result has
                // max(0, Count − N) samples. For example, 100 samples and 16 coefficients give 84.
                if (i >= dataSize)
                {
                    result.Add(value);
                }
            }

            return result;
        }

        private void UpdateFiltersStatus(SensorPollInfo si)
        {
            // The range text shows LowPassFrequency first and HighPassFrequency second, each with
            // one decimal.
            _ctrlFiltersRange.Text = $"{_Cfg.LowPassFrequency:0.0} Hz - {_Cfg.HighPassFrequency:0.0} Hz";
            SetStatusLabelState(_ctrlLPStatus, si.DoLowPassFiltering);
            SetStatusLabelState(_ctrlHPStatus, si.DoHighPassFiltering);
            // The FIR indicator is lit when either filter is active.
            SetStatusLabelState(_ctrlFirStatus, si.DoLowPassFiltering || si.DoHighPassFiltering);
            SetStatusLabelState(_ctrlDecStatus, si.DoDecimation);
        }

        private void SetStatusLabelState(ToolStripStatusLabel ctrl, bool enabled)
        {
            // Active indicators are yellow on dark green, and inactive ones are gray on the system
            // control color.
            if (enabled)
            {
                ctrl.ForeColor = Color.Yellow;
                ctrl.BackColor = Color.DarkGreen;
            }
            else
            {
                ctrl.ForeColor = Color.Gray;
                ctrl.BackColor = SystemColors.Control;
            }
        }

        /// <summary>
        ///  Обновляет данные на форме - отображает значения акселерации, скорости и смещения
        ///  для указанной оси
        /// </summary>
        private void UpdateSignalValuesOnForm(Axis Axis, double Accel, double Velocity, double Displacement)
        {
            // A1 fills the X labels, A2 the Y labels and A3 the Z labels. Any other axis value
            // changes nothing. Values show three decimals.
            switch (Axis)
            {
                case Axis.A1:
                    _ctrlXAccel.Text = $"{Accel:0.000}";
                    _ctrlXVelocity.Text = $"{Velocity:0.000}";
                    _ctrlXDisplacement.Text = $"{Displacement:0.000}";
                    break;
                case Axis.A2:
                    _ctrlYAccel.Text = $"{Accel:0.000}";
                    _ctrlYVelocity.Text = $"{Velocity:0.000}";
                    _ctrlYDisplacement.Text = $"{Displacement:0.000}";
                    break;
                case Axis.A3:
                    _ctrlZAccel.Text = $"{Accel:0.000}";
                    _ctrlZVelocity.Text = $"{Velocity:0.000}";
                    _ctrlZDisplacement.Text = $"{Displacement:0.000}";
                    break;
            }
        }

        private void SetupFftCharts()
        {
            // Existing controls are removed first, so repeated calls do not stack charts. The Y
            // chart goes on top, X in the middle and Z at the bottom.
            _ctrlTabFftData.Controls.Clear();
            AddFftChart(ChartInfo.ChartId.YFftAccel, ChartInfo.ChartPosition.TopLeft);
            AddFftChart(ChartInfo.ChartId.XFftAccel, ChartInfo.ChartPosition.MiddleLeft);
            AddFftChart(ChartInfo.ChartId.ZFftAccel, ChartInfo.ChartPosition.BottomLeft);
            UpdateFftChartsLayout();
        }

        /// <summary>
        /// Builds one column chart for a spectrum. Its size and axis ranges start at zero and are
        /// filled in later by PlaceFftChart and UpdateFFTCharts.
        /// </summary>
        private void AddFftChart(ChartInfo.ChartId Id, ChartInfo.ChartPosition Position)
        {
            // Chart
            var ctrlChart = new Chart();

            // ChartArea
            var chartArea = new ChartArea();
            chartArea.AxisX.MajorGrid.LineColor = Color.Silver;
            // Both axis ranges stay at 0–0 until UpdateFFTCharts sets real limits from the data.
            chartArea.AxisX.Maximum = 0;
            chartArea.AxisX.Minimum = 0;
            chartArea.AxisX.Interval = 1;
            chartArea.AxisX.IntervalType = DateTimeIntervalType.Number;
            chartArea.AxisX.MinorGrid.LineColor = Color.Gainsboro;
            chartArea.AxisX.ScaleBreakStyle.LineColor = Color.Silver;
            chartArea.AxisX.Title = "Frequency (Hz)";
            chartArea.AxisX.TitleFont = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            chartArea.AxisX.TitleForeColor = Color.DarkGray;
            chartArea.AxisX.TitleAlignment = StringAlignment.Center;

            chartArea.AxisY.MajorGrid.LineColor = Color.Silver;
            chartArea.AxisY.MajorTickMark.LineColor = Color.Silver;
            chartArea.AxisY.Maximum = 0;
            chartArea.AxisY.Minimum = 0;
            chartArea.AxisY.Interval = 1;
            chartArea.AxisY.IntervalType = DateTimeIntervalType.Number;
            chartArea.AxisY.MinorGrid.LineColor = Color.Gainsboro;
            chartArea.AxisY.Title = GetAxisYTitle(Id);
            chartArea.AxisY.TitleFont = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            chartArea.AxisY.TitleForeColor = Color.DarkBlue;
            // Формат - количество цифр после запятой
            chartArea.AxisY.LabelStyle.Format = "0.000";
            // Разрешаем растягивать набор данных для графика по отдельности для каждой оси
            chartArea.AxisX.ScaleView.Zoomable = true;
            chartArea.AxisY.ScaleView.Zoomable = true;
            // Разрешаем измерять пересечение линий курсоров на графиках
            chartArea.CursorX.IsUserEnabled = true;
            chartArea.CursorY.IsUserEnabled = true;
            // Разрешаем масштабировать
            chartArea.CursorX.IsUserSelectionEnabled = true;
            chartArea.CursorY.IsUserSelectionEnabled = true;
            chartArea.CursorY.Interval = 0;
            chartArea.Name = "ChartArea";
            // UpdateFFTCharts casts this Tag back to ChartId, so it must stay a ChartId.
            chartArea.Tag = Id;
            ctrlChart.ChartAreas.Add(chartArea);

            // Chart
            ctrlChart.BackColor = Color.White;
            ctrlChart.BorderlineColor = Color.Transparent;
            ctrlChart.Dock = DockStyle.None;
            ctrlChart.Location = new Point(0, 0);
            ctrlChart.Name = Id.ToString();
            ctrlChart.Size = new Size(0, 0);
            // The ChartInfo on the chart's Tag gives PlaceFftChart its position and
            // UpdateFFTCharts its data slot.
            ctrlChart.Tag = new ChartInfo(Id, Position, null);

            // Title
            var title = new Title();
            title.Font = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            title.Name = "Title1";
            title.Text = GetChartTitle(Id);
            ctrlChart.Titles.Add(title);

            // Series
            var series = new Series();
            // This must match the ChartArea name set above, or the series has no area to draw in.
            series.ChartArea = "ChartArea";
            series.ChartType = SeriesChartType.Column;
            series.Color = Color.BlueViolet;
            series.Name = "RawData";
            series.XValueType = ChartValueType.Int32;
            series.YValueType = ChartValueType.Int32;
            series.IsValueShownAsLabel = false;
            // PointWidth 1.0 makes adjacent columns touch. TopRight is the default label position,
            // which the peak in the tallest spectrum overrides.
            series["PointWidth"] = "1.0";
            series["LabelStyle"] = "TopRight";
            ctrlChart.Series.Add(series);

            ctrlChart.MouseClick += Сhart_MouseClick;
            ctrlChart.GetToolTipText += Chart_GetToolTipText;
            // SuppressExceptions keeps chart rendering errors from being raised during painting.
            ctrlChart.SuppressExceptions = true;

            _ctrlTabFftData.Controls.Add(ctrlChart);
        }

        private void UpdateFftChartsLayout()
        {
            if (_ctrlTabFftData.Controls.Count == 0)
                return;

            // Sizes come from the raw-data tab. The 16 pixels leave room for four 4-pixel gaps, so
            // a height of 616 gives 200-pixel charts at y = 4, 208 and 412.
            var chartHeight = (_ctrlTabRawData.Height - 16) / 3;
            var chartWidth = _ctrlTabRawData.Width;

            foreach (var ctrl in _ctrlTabFftData.Controls)
            {
                var chart = ctrl as Chart;
                if (chart != null)
                {
                    PlaceFftChart(chart, chartHeight, chartWidth);
                }
            }
        }

        private void PlaceFftChart(Chart Chart, int ChartHeight, int ChartWidth)
        {
            if (Chart == null)
                return;

            var ci = Chart.Tag as ChartInfo;
            if (ci == null)
                return;

            var x = 0;
            var y = 0;

            // Positions not listed in the switch leave the chart at 0,0.
            switch (ci.Position)
            {
                case ChartInfo.ChartPosition.TopLeft:
                    x = 4;
                    y = 4;
                    break;
                case ChartInfo.ChartPosition.MiddleLeft:
                    x = 4;
                    y = 8 + ChartHeight;
                    break;
                case ChartInfo.ChartPosition.BottomLeft:
                    x = 4;
                    y = 12 + ChartHeight * 2;
                    break;
            }

            Chart.Location = new Point(x, y);
            Chart.Height = ChartHeight;
            Chart.Width = ChartWidth;
        }

        private void UpdateFFTCharts()
        {
            // The charts are refilled only while the FFT tab is visible.
            if (_ctrlTabs.SelectedTab != _ctrlTabFftData)
                return;

            // With no sensor selected (-1) and no log loading, the charts are cleared instead of
            // drawn.
            if (_SelectedSensorRtu == -1 && !IsLogDataLoading())
            {
                ClearCharts(_ctrlTabFftData);
                return;
            }

            // One min/max pair is taken over all non-empty spectra so the three charts share a Y
            // scale. If every spectrum is empty, the pair stays at MinValue/MaxValue but no chart
            // uses it.
            var max = double.MinValue;
            var min = double.MaxValue;

            if (_AccelFFTData[0].Count() > 0)
            {
                double tempMin, tempMax;
                SignalProcessing.FindMinMax(_AccelFFTData[0], out tempMin, out tempMax);
                max = Math.Max(max, tempMax);
                min = Math.Min(min, tempMin);
            }

            if (_AccelFFTData[1].Count() > 0)
            {
                double tempMin, tempMax;
                SignalProcessing.FindMinMax(_AccelFFTData[1], out tempMin, out tempMax);
                max = Math.Max(max, tempMax);
                min = Math.Min(min, tempMin);
            }

            if (_AccelFFTData[2].Count() > 0)
            {
                double tempMin, tempMax;
                SignalProcessing.FindMinMax(_AccelFFTData[2], out tempMin, out tempMax);
                max = Math.Max(max, tempMax);
                min = Math.Min(min, tempMin);
            }

            foreach (var ctrl in _ctrlTabFftData.Controls)
            {
                var chart = ctrl as Chart;
                if (chart == null)
                    continue;

                chart.Series[0].Points.Clear();

                // This cast relies on AddFftChart storing a ChartId in the chart area's Tag.
                var chartId = (ChartInfo.ChartId)chart.ChartAreas[0].Tag;
                var isAirVibeSensor = _DeviceType == FirmwareId.AirVibeSensor;
                var isSensitiesValid = _CurrentSensor != null && IsSensitiesValid(_CurrentSensor.Sensities);

                // The warning appears only for devices that are not AirVibeSensor when there is no
                // current sensor or its sensitivities fail IsSensitiesValid.
                if (!isAirVibeSensor && !isSensitiesValid)
                {
                    chart.Titles[0].Text = GetChartTitle(chartId) + " : *** Sensor Not Calibrated ***";
                    chart.Titles[0].ForeColor = Color.Red;
                }
                else
                {
                    chart.Titles[0].Text = GetChartTitle(chartId);
                    chart.Titles[0].ForeColor = Color.Black;
                }

                var tag = chart.Tag as ChartInfo;

                List<double> fftData = null;

                // XFftAccel reads slot 0, YFftAccel slot 1 and ZFftAccel slot 2, the same slots
                // CalculateAndUpdateChartsData fills.
                switch (tag.Id)
                {
                    case ChartInfo.ChartId.XFftAccel:
                        fftData = _AccelFFTData[0];
                        break;
                    case ChartInfo.ChartId.YFftAccel:
                        fftData = _AccelFFTData[1];
                        break;
                    case ChartInfo.ChartId.ZFftAccel:
                        fftData = _AccelFFTData[2];
                        break;
                }

                // List<double>.Contains uses double.Equals, which treats NaN as equal to NaN, so
                // any NaN value skips drawing this chart.
                if (fftData != null && fftData.Count > 0 &&
                    !fftData.Contains(Double.NaN))
                {
                    chart.ChartAreas[0].AxisY.Maximum = max;
                    chart.ChartAreas[0].AxisY.Minimum = min;
                    chart.ChartAreas[0].AxisY.Interval = SignalProcessing.GetAxisYInterval(min, max, 8);

                    // Smaller tick intervals get more decimals: below 0.001 shows four, below 0.01
                    // shows three, and anything else shows two.
                    if (chart.ChartAreas[0].AxisY.Interval < 0.001)
                        chart.ChartAreas[0].AxisY.LabelStyle.Format = "0.0000";
                    else if (chart.ChartAreas[0].AxisY.Interval < 0.01)
                        chart.ChartAreas[0].AxisY.LabelStyle.Format = "0.000";
                    else
                        chart.ChartAreas[0].AxisY.LabelStyle.Format = "0.00";

                    // The X axis spans one unit per bin and is split into 16 intervals. For
                    // example, 512 bins give an interval of 32.
                    chart.ChartAreas[0].AxisX.Maximum = fftData.Count;
                    chart.ChartAreas[0].AxisX.Minimum = 0;
                    chart.ChartAreas[0].AxisX.Interval = (chart.ChartAreas[0].AxisX.Maximum - chart.ChartAreas[0].AxisX.Minimum) / 16;
                    // Each bin spans _MaxFrequency / Count Hz. With 1000 Hz and 400 bins that is
                    // 2.5 Hz, so point i is labelled 2.5·i.
                    double hzPerTick = _MaxFrequency * 1d / fftData.Count;

                    // These debug lines are logged through AddMessage on every chart refresh.
                    AddMessage($"[DBG] UpdateFFTChart :: AxisX.Maximum = {chart.ChartAreas[0].AxisX.Maximum}");
                    AddMessage($"[DBG] UpdateFFTChart :: AxisX.Interval = {chart.ChartAreas[0].AxisX.Interval}");
                    AddMessage($"[DBG] UpdateFFTChart :: _MaxFrequency = {_MaxFrequency}, hzPerTick = {hzPerTick}");

                    // Пропускаем индекс 0 (Freq = 0 Hz)
                    for (var i = 1; i < fftData.Count; i++)
                    {
                        // Point 0 (bin 1) is added first, so series point indices run one behind
                        // the fftData indices.
                        var pointIndex = chart.Series[0].Points.AddY(fftData[i]);
                        var freq = hzPerTick * i;
                        chart.Series[0].Points[pointIndex].AxisLabel = $"{freq:0.0}";
                        chart.Series[0].Points[pointIndex].ToolTip =
                            $"Acceleration: {fftData[i]:0.0000} {(_Cfg.Units == Units.Metric ? "mm/ss RMS" : "g RMS")} \nFrequency: {freq:0.0} Hz";

                        // Every point equal to this spectrum's peak gets a permanent label, so
                        // tied peaks are all labelled.
                        if (fftData[i] == fftData.Max())
                        {
                            chart.Series[0].Points[pointIndex].Label =
                                $"Acceleration: {fftData[i]:0.0000} {(_Cfg.Units == Units.Metric ? "mm/ss RMS" : "g RMS")} \nFrequency: {freq:0.0} Hz";
                            chart.Series[0].Points[pointIndex].LabelToolTip = "";

                            // When this peak is also the shared maximum across all three spectra,
                            // its label moves to BottomRight.
                            if (fftData[i] == max)
                            {
                                chart.Series[0].Points[pointIndex]["LabelStyle"] = "BottomRight";
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A right-click sets both cursor positions to -1, which removes the cursor lines from the
        /// clicked chart.
        /// </summary>
        private void Сhart_MouseClick(object sender, MouseEventArgs e)
        {
            // Если правая кнопка - снимаем выбор на линиях пересечения графика.
            if (e.Button == MouseButtons.Right)
            {
                (sender as Chart).ChartAreas[0].CursorX.Position = -1;
                (sender as Chart).ChartAreas[0].CursorY.Position = -1;
            }
        }
    }
}

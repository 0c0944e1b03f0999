/*
 * Builds and fills the signal-analyzer charts, and handles the FFT and averaging settings and the
 * status strip. SetupAlgoAnalizeCharts places nine charts on each of three panels and records each
 * chart's type and slot in its Tag. UpdateAlgoAnalizeCharts then resolves the axis and sample rate
 * and configures the static SignalProcessing settings. It calls CalculateAlgoAnalizeData to refill
 * nine shared list fields, and plots each list on the chart whose Tag names it. The Fmax, Fres and
 * averaging handlers update _CurrentSensor, save _Cfg and pass a cloned SensorPollInfo to the
 * device. Status text is set on a pool thread that marshals back to the UI thread.
 */
using GalroRa.ElsaviaComClient;
using GalroRa.ElsaviaComClient.Configuration;
using GalroRa.ElsaviaComClient.Forms;
using GalroRa.ElsaviaComClient.Helpers;
using GalroRa.ElsaviaComDevice;
using GalroRa.ElsaviaComDevice.Constants;
using GalroRa.ElsaviaComDevice.Helpers;
using GalroRa.ElsaviaComSignalProcessing;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace GalroRa.ElsaviaComClient.Forms
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// Tooltip for charts whose first series holds acceleration values: the unit text follows
        /// _Cfg.Units, and the point's axis label is shown as the frequency.
        /// </summary>
        void Chart_GetToolTipText(object sender, ToolTipEventArgs e)
        {
            var chart = sender as Chart;
            // Check selected chart element and set tooltip text for it
            if (chart.Series.Count == 0 || chart.Series[0].Points.Count == 0)
                return;
            // PointIndex is negative when the element under the mouse is not a data point, so the
            // tooltip text is left unset.
            int pointIndex = e.HitTestResult.PointIndex;
            if (pointIndex < 0)
                return;
            // For FFT charts this label is the frequency text written by UpdateAlgoAnalizeCharts.
            string xVal= chart.Series[0].Points[pointIndex].AxisLabel;
            e.Text = string.Format("Acceleration: {0:0.0000} {1} \nFrequency: {2} Hz",
                chart.Series[0].Points[pointIndex].YValues[0],
                (_Cfg.Units == Units.Metric) ? "mm/ss RMS" : "g RMS", xVal);
        }
        /// <summary>
        /// Variant that reads both captions from the chart's own axis titles, so it fits any chart
        /// built by AddAlgoAnalizeChart without knowing its type.
        /// </summary>
        void Chart_GetToolTipText2(object sender, ToolTipEventArgs e)
        {
            var chart = sender as Chart;
            // Check selected chart element and set tooltip text for it
            if (chart.Series.Count == 0 || chart.Series[0].Points.Count == 0)
                return;
            int pointIndex = e.HitTestResult.PointIndex;
            if (pointIndex < 0)
                return;
            string xVal = chart.Series[0].Points[pointIndex].AxisLabel;
            // On a velocity FFT chart this gives, for example, "Amplitude: 0.1234" and on the next
            // line "Frequency: 12.5".
            e.Text = string.Format("{0}: {1:0.0000} \n{2}: {3}",
                chart.ChartAreas[0].AxisY.Title, chart.Series[0].Points[pointIndex].YValues[0],
                chart.ChartAreas[0].AxisX.Title, xVal);
        }

        // algo analize
        void CalculateAlgoAnalizeData(List<double> Data, int SampleRate)
        {
            // The nine lists are created on the first call and cleared on later ones. CalculateAVD
            // therefore appends into empty lists, and GetAlgoAnalizeChartData keeps returning the
            // same list objects.
            if(_AccelRaw == null)
            {
                _AccelRaw = new List<double>();
            }
            else
            {
                _AccelRaw.Clear();
            }
            if(_AccelIFFT == null)
            {
                _AccelIFFT = new List<double>();
            }
            else
            {
                _AccelIFFT.Clear();
            }
            if(_AccelFFT == null)
            {
                _AccelFFT = new List<double>();
            }
            else
            {
                _AccelFFT.Clear();
            }
            if(_VelocityRaw == null)
            {
                _VelocityRaw = new List<double>();
            }
            else
            {
                _VelocityRaw.Clear();
            }
            if(_VelocityFFT == null)
            {
                _VelocityFFT = new List<double>();
            }
            else
            {
                _VelocityFFT.Clear();
            }
            if(_VelocityIFFT == null)
            {
                _VelocityIFFT = new List<double>();
            }
            else
            {
                _VelocityIFFT.Clear();
            }
            if(_DisplRaw == null)
            {
                _DisplRaw = new List<double>();
            }
            else
            {
                _DisplRaw.Clear();
            }
            if(_DisplFFT == null)
            {
                _DisplFFT = new List<double>();
            }
            else
            {
                _DisplFFT.Clear();
            }
            if(_DisplIFFT == null)
            {
                _DisplIFFT = new List<double>();
            }
            else
            {
                _DisplIFFT.Clear();
            }
            // process
            double TangoffLowFreq = 0, cut_off_lowFvelo = 0, cut_off_lowFdisp = 0;
            // calculate AVD
            SignalProcessing.CalculateAVD(Data, out TangoffLowFreq, out cut_off_lowFvelo, out cut_off_lowFdisp,
                // here go out filterred show information
                _AccelRaw, _AccelFFT, _AccelIFFT,
                _VelocityRaw, _VelocityFFT, _VelocityIFFT,
                _DisplRaw, _DisplFFT, _DisplIFFT);
            // crop fft data
            int Middle = _AccelFFT.Count / 2;
            // Keeps only the first half of each FFT list. With 1024 values, Middle is 512 and
            // indices 512..1023 are removed. With 1025 values, Middle is 512 and 513 values are
            // removed, so 512 are kept.
            int PartCount = _AccelFFT.Count - Middle;
            _AccelFFT.RemoveRange(Middle, PartCount);
            Middle = _VelocityFFT.Count / 2;
            PartCount = _VelocityFFT.Count - Middle;
            _VelocityFFT.RemoveRange(Middle, PartCount);
            Middle = _DisplFFT.Count / 2;
            PartCount = _DisplFFT.Count - Middle;
            _DisplFFT.RemoveRange(Middle, PartCount);
            // get speciall value
            _MaxFrequency = SampleRate / 2.0;
            // _MaxFrequency is half of SampleRate, so 20000 gives 10000. It is the frequency
            // assigned to the end of the kept half, and UpdateAlgoAnalizeCharts uses it to label
            // FFT points.
            AddMessage(string.Format("[DBG] CalculateAlgoAnalizeData :: _MaxFrequency = {0}", _MaxFrequency));
        }
        /// <summary>
        /// Raw and inverse-FFT charts are plotted against sample index, and FFT charts against
        /// frequency. A type not listed gets an empty title.
        /// </summary>
        string GetAlgoAnalizeChartXTitle(AlgoChartType ChartType)
        {
            string RetVal = "";
            switch (ChartType)
            {
                case AlgoChartType.AccelRaw: RetVal = "Sample Number"; break;
                case AlgoChartType.AccelFFT: RetVal = "Frequency"; break;
                case AlgoChartType.AccelIFFT: RetVal = "Sample Number"; break;
                case AlgoChartType.VelocityRaw: RetVal = "Sample Number"; break;
                case AlgoChartType.VelocityFFT: RetVal = "Frequency"; break;
                case AlgoChartType.VelocityIFFT: RetVal = "Sample Number"; break;
                case AlgoChartType.DisplacementRaw: RetVal = "Sample Number"; break;
                case AlgoChartType.DisplacementFFT: RetVal = "Frequency"; break;
                case AlgoChartType.DisplacementIFFT: RetVal = "Sample Number"; break;
            }
            return RetVal;
        }
        /// <summary>
        /// Returns fixed caption strings, which Chart_GetToolTipText2 also shows through the axis
        /// title. A type not listed gets an empty title.
        /// </summary>
        string GetAlgoAnalizeChartYTitle(AlgoChartType ChartType)
        {
            string RetVal = "";
            switch (ChartType)
            {
                case AlgoChartType.AccelRaw: RetVal = "Acc. (g)"; break;
                case AlgoChartType.AccelFFT: RetVal = "Amplitude"; break;
                case AlgoChartType.AccelIFFT: RetVal = "Acc. (g)"; break;
                case AlgoChartType.VelocityRaw: RetVal = "Vel. (in/s)"; break;
                case AlgoChartType.VelocityFFT: RetVal = "Amplitude"; break;
                case AlgoChartType.VelocityIFFT: RetVal = "Vel. (in/s)"; break;
                case AlgoChartType.DisplacementRaw: RetVal = "Displ. (mils)"; break;
                case AlgoChartType.DisplacementFFT: RetVal = "Amplitude"; break;
                case AlgoChartType.DisplacementIFFT: RetVal = "Displ. (mils)"; break;
            }
            return RetVal;
        }
        /// <summary>
        /// Puts the same nine-chart set on each of the three analyzer panels. Each later
        /// UpdateAlgoAnalizeCharts call fills only the panel on the selected tab.
        /// </summary>
        void SetupAlgoAnalizeCharts()
        {
            SetupAlgoAnalizeChartsOnPanel(_ctrlAlgoPanel1);
            SetupAlgoAnalizeChartsOnPanel(_ctrlAlgoPanel2);
            SetupAlgoAnalizeChartsOnPanel(_ctrlAlgoPanel3);
        }
        void SetupAlgoAnalizeChartsOnPanel(Panel panel)
        {
            // Clearing first means that running setup again replaces the charts instead of
            // stacking a second set.
            panel.Controls.Clear();
            panel.Location = new Point(0, 0);
            // The panel is made three times as tall as its parent, so a 600-pixel parent gives
            // 1800. Each of the nine charts then gets about a third of the visible height. The
            // panel must already have a parent.
            panel.Size = new Size(panel.Parent.Width - 20, panel.Parent.Height * 3);
            // there will be 9 charts added to the scrollpanel.
            int ChartIndex = 0;
            // ChartIndex runs from 0 to 8 in call order and is stored in each chart's Tag as its
            // vertical slot. Reordering these calls reorders the charts on screen.
            AddAlgoAnalizeChart(panel, AlgoChartType.AccelRaw, ChartIndex++);
            AddAlgoAnalizeChart(panel, AlgoChartType.AccelFFT, ChartIndex++);
            AddAlgoAnalizeChart(panel, AlgoChartType.AccelIFFT, ChartIndex++);
            AddAlgoAnalizeChart(panel, AlgoChartType.VelocityRaw, ChartIndex++);
            AddAlgoAnalizeChart(panel, AlgoChartType.VelocityFFT, ChartIndex++);
            AddAlgoAnalizeChart(panel, AlgoChartType.VelocityIFFT, ChartIndex++);
            AddAlgoAnalizeChart(panel, AlgoChartType.DisplacementRaw, ChartIndex++);
            AddAlgoAnalizeChart(panel, AlgoChartType.DisplacementFFT, ChartIndex++);
            AddAlgoAnalizeChart(panel, AlgoChartType.DisplacementIFFT, ChartIndex++);
            // Layout must come after the charts are added, because it divides the panel height by
            // the number of controls now on the panel.
            UpdateAlgoAnalizeChartsLayout(panel);
        }
        /// <summary>
        /// Creates a chart at zero size and location. UpdateAlgoAnalizeChartsLayout sets its real
        /// place, and UpdateAlgoAnalizeCharts fills its first series.
        /// </summary>
        void AddAlgoAnalizeChart(Panel ctrl, AlgoChartType ChartType, int ChartIndex)
        {
            Chart ChartCtrl = new Chart();
            ChartArea ChartAreaItem = new ChartArea();
            Series SeriesItemData = new Series();
            Series SeriesItemAvg = new Series();
            Title ChartTitle = new Title();
            //
            // ChartCtrl
            //
            ChartCtrl.BackColor = Color.White;
            ChartCtrl.BorderlineColor = Color.Transparent;
            //
            // ChartAreaItem
            //
            ChartAreaItem.AxisX.MajorGrid.LineColor = Color.Silver;
            // These axis limits are only initial values. When the list for this chart has data,
            // UpdateAlgoAnalizeCharts sets X maximum and the Y range from that data.
            ChartAreaItem.AxisX.Maximum = 0;
            ChartAreaItem.AxisX.Minimum = 0;
            ChartAreaItem.AxisX.Interval = 0;
            ChartAreaItem.AxisX.IntervalType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Number;
            ChartAreaItem.AxisX.MinorGrid.LineColor = Color.Gainsboro;
            ChartAreaItem.AxisX.ScaleBreakStyle.LineColor = Color.Silver;
            // The X and Y captions come from the chart type, so the tooltip in
            // Chart_GetToolTipText2 matches the plotted quantity.
            ChartAreaItem.AxisX.Title = GetAlgoAnalizeChartXTitle(ChartType);
            ChartAreaItem.AxisX.TitleFont = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Bold, GraphicsUnit.Point, 204);
            ChartAreaItem.AxisX.TitleForeColor = Color.DarkGray;
            ChartAreaItem.AxisX.TitleAlignment = StringAlignment.Center;
            ChartAreaItem.AxisX.ScaleView.Zoomable = false;
            ChartAreaItem.AxisX.LabelStyle = new System.Windows.Forms.DataVisualization.Charting.LabelStyle();
            ChartAreaItem.AxisY.MajorGrid.LineColor = Color.Silver;
            ChartAreaItem.AxisY.MajorTickMark.LineColor = Color.Silver;
            ChartAreaItem.AxisY.Maximum = 0;
            ChartAreaItem.AxisY.Minimum = 0;
            ChartAreaItem.AxisY.Interval = 0;
            ChartAreaItem.AxisY.IntervalType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Number;
            ChartAreaItem.AxisY.MinorGrid.LineColor = Color.Gainsboro;
            ChartAreaItem.AxisY.Title = GetAlgoAnalizeChartYTitle(ChartType);
            ChartAreaItem.AxisY.TitleFont = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 204);
            ChartAreaItem.AxisY.TitleForeColor = Color.DarkBlue;
            ChartAreaItem.AxisY.ScaleView.Zoomable = false;
            // Y labels show three decimals, matching the small amplitudes of the integrated
            // signals.
            ChartAreaItem.AxisY.LabelStyle = new System.Windows.Forms.DataVisualization.Charting.LabelStyle { Format = "0.000" };
            ChartAreaItem.Name = "ChartArea";
            ChartCtrl.ChartAreas.Add(ChartAreaItem);
            ChartCtrl.Dock = System.Windows.Forms.DockStyle.None;
            ChartCtrl.Location = new System.Drawing.Point(0, 0);
            ChartCtrl.Size = new System.Drawing.Size(0, 0);
            // The Tag carries the chart type and slot. PlaceAlgoAnalizeChart and
            // UpdateAlgoAnalizeCharts skip any chart whose Tag is not an AlgoAnalyzeChartInfo.
            ChartCtrl.Tag = new AlgoAnalyzeChartInfo() { ChartType = ChartType, PositionIndex = ChartIndex };
            ChartTitle.Font = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Bold, GraphicsUnit.Point, 204);
            ChartTitle.Name = "Title1";
            ChartTitle.Text = GetAlgoAnalizeChartTitle(ChartType);
            ChartCtrl.Titles.Add(ChartTitle);
            SeriesItemData.ChartArea = "ChartArea";
            SeriesItemData.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.FastLine;
            SeriesItemData.Color = Color.Tomato;
            // Series 0, named "data", is the only series added. It is the one cleared and refilled
            // by UpdateAlgoAnalizeCharts and read by both tooltip handlers.
            SeriesItemData.Name = "data";
            SeriesItemData.XValueType = System.Windows.Forms.DataVisualization.Charting.ChartValueType.Int32;
            SeriesItemData.YValueType = ChartValueType.Double;
            ChartCtrl.Series.Add(SeriesItemData);
            // Each point's value is drawn as a label next to it.
            ChartCtrl.Series[0].IsValueShownAsLabel = true;
            ctrl.Controls.Add(ChartCtrl);
        }
        /// <summary>
        /// Title text for each chart type, with an empty string for any type not listed.
        /// </summary>
        string GetAlgoAnalizeChartTitle(AlgoChartType ChartType)
        {
            string RetVal = "";
            switch (ChartType)
            {
                case AlgoChartType.AccelRaw: RetVal = "Acceleration : Raw Values"; break;
                case AlgoChartType.AccelFFT: RetVal = "Acceleration : After FFT"; break;
                case AlgoChartType.AccelIFFT: RetVal = "Acceleration : After Inverse FFT"; break;
                case AlgoChartType.VelocityRaw: RetVal = "Velocity : After 1st Integration"; break;
                case AlgoChartType.VelocityFFT: RetVal = "Velocity : After FFT"; break;
                case AlgoChartType.VelocityIFFT: RetVal = "Velocity : After IFFT"; break;
                case AlgoChartType.DisplacementRaw: RetVal = "Displacement : After 2nd Integration"; break;
                case AlgoChartType.DisplacementFFT: RetVal = "Displacement : After FFT"; break;
                case AlgoChartType.DisplacementIFFT: RetVal = "Displacement : After Inverse FFT"; break;
            }
            return RetVal;
        }
        /// <summary>
        /// Leaves a 4-pixel gap above, between and below the charts. For a 1800-pixel panel holding
        /// 9 charts, the height is (1800 - 40) / 9 = 195 after integer division, and the width is
        /// the panel width minus 8. In this file it is only called after nine charts are added, so
        /// ChartCount is not zero.
        /// </summary>
        void UpdateAlgoAnalizeChartsLayout(Panel panel)
        {
            int ChartCount = panel.Controls.Count;
            int ChartHeight = (panel.Height - 4 * (ChartCount + 1)) / ChartCount;
            int ChartWidth = panel.Width - 4 * 2;
            for (int i = 0; i < ChartCount; ++i)
            {
                var ctrl = panel.Controls[i] as Chart;
                if (ctrl != null)
                {
                    PlaceAlgoAnalizeChart(ctrl, ChartHeight, ChartWidth);
                }
            }
        }
        /// <summary>
        /// Places a chart by the slot in its Tag rather than its index in Controls. With height
        /// 195, slot 2 gets y = 4*3 + 195*2 = 402, and x is always 4.
        /// </summary>
        void PlaceAlgoAnalizeChart(Chart Chart, int ChartHeight, int ChartWidth)
        {
            if (Chart == null)
            {
                return;
            }
            var ChartInfo = Chart.Tag as AlgoAnalyzeChartInfo;
            if (ChartInfo == null)
            {
                return;
            }
            int pos_x = 4;
            int pos_y = 4 * (ChartInfo.PositionIndex + 1) + ChartHeight * ChartInfo.PositionIndex;
            Chart.Location = new Point(pos_x, pos_y);
            Chart.Height = ChartHeight;
            Chart.Width = ChartWidth;
        }
        /// <summary>
        /// DebugAxis is the suffix of the analyzer tab's name ("1", "2" or "3"). Nothing is done
        /// unless that tab is the selected one, so only the visible panel is recomputed.
        /// </summary>
        void UpdateAlgoAnalizeCharts(string DebugAxis)
        {
            // DebugAxis
            // x = 1
            // y = 2
            // z = 3

            if (_ctrlTabs.SelectedTab.Name != "_ctrlTabSignalAnalyzer" + DebugAxis)
            {
                return;
            }
            // если мы проигрываем лог-файл с данными - его не надо проверять на соединеине с датчиком
            if (!IsLogDataLoading())
            {
                // same for others
                if (_SelectedSensorRtu == -1 || _ElsaviaComDevice == null || _ElsaviaComDevice.SensorToPoll == null)
                {
                    // With no sensor selected, no device, or no sensor being polled, the selected
                    // tab's charts are emptied. This check is skipped during log playback.
                    ClearCharts(_ctrlTabs.SelectedTab);
                    return;
                }
            }

            // A combined-axis selection (A123_S1 or A123_S2) is split so that each of the three
            // tabs plots its own axis. Any other selection is left unchanged, so all three tabs
            // plot the same axis.
            ElsaviaComDevice.Constants.Axis FineAxis = GetAxisFromText();
            // не может быть axix = XYZ_RMS, XYZ_TRUE_RMS
            if (FineAxis == ElsaviaComDevice.Constants.Axis.A123_S2)
            {
                // тут выбираем по какой из рассчитанных осей будем рисовать графики
                if (DebugAxis == "1")
                {
                    FineAxis = ElsaviaComDevice.Constants.Axis.A1S2;
                }
                else if (DebugAxis == "2")
                {
                    FineAxis = ElsaviaComDevice.Constants.Axis.A2S2;
                }
                else if (DebugAxis == "3")
                {
                    FineAxis = ElsaviaComDevice.Constants.Axis.A3S2;
                }
            }
            else if (FineAxis == ElsaviaComDevice.Constants.Axis.A123_S1)
            {
                // тут выбираем по какой из рассчитанных осей будем рисовать графики
                if (DebugAxis == "1")
                {
                    FineAxis = ElsaviaComDevice.Constants.Axis.A1S1;
                }
                else if (DebugAxis == "2")
                {
                    FineAxis = ElsaviaComDevice.Constants.Axis.A2S1;
                }
                else if (DebugAxis == "3")
                {
                    FineAxis = ElsaviaComDevice.Constants.Axis.A3S1;
                }
            }
            // заполнить текущими данными графики текущего отладочного типа
            // получить доступ к буфферу данных
            if (!_RawDataBuffer.data.ContainsKey(FineAxis))
            {
                // No raw samples are buffered for this axis yet, so the charts are emptied instead
                // of showing stale data.
                ClearCharts(_ctrlTabs.SelectedTab);
                return;
            }
            // 670 is the sensitivity used when the sensor has no valid entry for this axis.
            double currentAxisSens = 670;
            SensorPollInfo SensorCheck;
            // During log playback the device checks above were skipped, so the sensor settings
            // come from _CurrentSensor instead of the device.
            if (IsLogDataLoading() == true){
                SensorCheck = _CurrentSensor;
            }
            else
            {
                SensorCheck = _ElsaviaComDevice.SensorToPoll;
            }
            if (SensorCheck.Sensities != null && SensorCheck.Sensities.ContainsKey(FineAxis) && SensorCheck.SensitiesAreValid)
            {
                currentAxisSens = SensorCheck.Sensities[FineAxis];
            }
            // The rate is Samples times 1000 divided by Time. For example, 4096 samples with Time
            // 200 gives 20480.
            int sampleRate = (int)(SensorCheck.Samples * 1000.0 / SensorCheck.Time);

            // For this device type the rate is fixed at 20000 and an extra 0.001 multiplier is
            // applied.
            if (_DeviceType == FirmwareId.AirVibeSensor)
            {
                // дополнительный множитель
                SignalProcessing.Multiplier = 0.001;
                sampleRate = 20000;
            }
            else
            {
                // Multiplier is set on the SignalProcessing type, so it is cleared here to keep an
                // AirVibe value from carrying over to other devices.
                SignalProcessing.Multiplier = null;
            }

            // SetParameters gets the rate before any decimation. The decimated rate computed next
            // reaches only CalculateAlgoAnalizeData, where it sets _MaxFrequency for the FFT
            // labels. For example, DecimationSamples 1024 with Time 200 gives 5120, so the labels
            // span 0 to 2560.
            SignalProcessing.SetParameters(sampleRate, currentAxisSens, _Cfg.HighPassFrequency, _Cfg.LowPassFrequency);
            // Сдесь нужно проверять флаг нужно ли делать децимацию (device->free_decimation_no != ALGO_DECIMATION = 1) device_handler.c - 1488 строка
            if (SensorCheck.DoDecimation)
            {
                sampleRate = (int)(SensorCheck.DecimationSamples * 1000.0 / SensorCheck.Time);
            }
            CalculateAlgoAnalizeData(_RawDataBuffer.data[FineAxis], sampleRate);
            // The first control on the analyzer tab is taken to be the panel that holds the nine
            // charts.
            var mainPanel = _ctrlTabs.SelectedTab.Controls[0] as Panel;
            for (int i = 0; i < mainPanel.Controls.Count; ++i)
            {
                var chart = mainPanel.Controls[i] as Chart;
                if (chart != null)
                {
                    // Points are cleared on every chart, so a chart whose list is empty is left
                    // blank rather than showing old data.
                    chart.Series[0].Points.Clear();
                    var chartInfo = chart.Tag as AlgoAnalyzeChartInfo;
                    if (chartInfo != null)
                    {
                        var data = GetAlgoAnalizeChartData(chartInfo.ChartType);
                        if (data != null && data.Count > 0)
                        {
                            // X runs to the point count, and the Y range comes from the data's
                            // minimum and maximum. GetAxisYInterval gets 5 as its third argument.
                            chart.ChartAreas[0].AxisX.Maximum = data.Count;
                            double Min = 0, Max = 0;
                            SignalProcessing.FindMinMax(data, out Min, out Max);
                            chart.ChartAreas[0].AxisY.Maximum = Max;
                            chart.ChartAreas[0].AxisY.Minimum = Min;
                            chart.ChartAreas[0].AxisY.Interval = SignalProcessing.GetAxisYInterval(Min, Max, 5);
                            // ajust interval for fft data
                            if (chartInfo.ChartType == AlgoChartType.AccelFFT ||
                                chartInfo.ChartType == AlgoChartType.VelocityFFT ||
                                chartInfo.ChartType == AlgoChartType.DisplacementFFT)
                            {
                                // FFT charts start Y at zero and use an X interval of one 25th of
                                // the point count, truncated: 512 points give 20, and fewer than
                                // 25 points give 0.
                                chart.ChartAreas[0].AxisY.Minimum = 0;
                                chart.ChartAreas[0].AxisX.Minimum = 0;
                                chart.ChartAreas[0].AxisX.Interval = (int)((chart.ChartAreas[0].AxisX.Maximum - chart.ChartAreas[0].AxisX.Minimum) / 25.0f);
                            }
                            for (int j = 0; j < data.Count; ++j)
                            {
                                var pos = chart.Series[0].Points.AddY(data[j]);
                                if (chartInfo.ChartType == AlgoChartType.AccelFFT ||
                                    chartInfo.ChartType == AlgoChartType.VelocityFFT ||
                                    chartInfo.ChartType == AlgoChartType.DisplacementFFT)
                                {
                                    // simply ajust for fft -- number is frequency
                                    var Freq = _MaxFrequency * 1.0f / data.Count * (float)j;
                                    // Frequency is _MaxFrequency / Count * j. With 10000 and 512
                                    // points, j = 100 gives 1953.125, stored as "1953.1" for the
                                    // tooltip to show.
                                    chart.Series[0].Points[pos].AxisLabel = string.Format("{0:0.0}", Freq);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Maps a chart type to the shared list that CalculateAlgoAnalizeData fills. An unknown
        /// type gets a new empty list, which UpdateAlgoAnalizeCharts skips because its Count is 0.
        /// </summary>
        List<double> GetAlgoAnalizeChartData(AlgoChartType ChartType)
        {
            switch (ChartType)
            {
                case AlgoChartType.AccelRaw: return _AccelRaw;
                case AlgoChartType.AccelFFT: return _AccelFFT;
                case AlgoChartType.AccelIFFT: return _AccelIFFT;
                case AlgoChartType.VelocityRaw: return _VelocityRaw;
                case AlgoChartType.VelocityFFT: return _VelocityFFT;
                case AlgoChartType.VelocityIFFT: return _VelocityIFFT;
                case AlgoChartType.DisplacementRaw: return _DisplRaw;
                case AlgoChartType.DisplacementFFT: return _DisplFFT;
                case AlgoChartType.DisplacementIFFT: return _DisplIFFT;
            }
            return new List<double>();
        }

        /// <summary>
        /// Both handlers are detached while the lists and selections are changed in code, so those
        /// changes do not re-enter either handler. They are reattached at the end.
        /// </summary>
        private void Fmax_SelectedIndexChanged(object sender, EventArgs e)
        {
            _ctrlFmax.SelectedIndexChanged -= Fmax_SelectedIndexChanged;
            _ctrlFres.SelectedIndexChanged -= Fres_SelectedIndexChanged;
            int fmax = int.Parse(_ctrlFmax.SelectedItem.ToString());
            string fres = "";
            if (_ctrlFres.SelectedIndex >= 0)
            {
                fres = _ctrlFres.SelectedItem.ToString();
            }
            FillFresDropList(fmax);
            // The earlier Fres is looked up by its exact text, so it is kept only if the new list
            // contains the same string.
            int idx = _ctrlFres.Items.IndexOf(fres);
            if (idx >= 0)
            {
                _ctrlFres.SelectedIndex = idx;
            }
            else
            {
                // Otherwise the first entry of the new list is selected.
                _ctrlFres.SelectedIndex = 0;
            }
            double FinalFres = double.Parse(_ctrlFres.SelectedItem.ToString());

            _CurrentSensor.Fmax = fmax;
            _CurrentSensor.Fres = FinalFres;
            UpdateSensorPollInfoControls();
            _Cfg.Save();

            // The device receives a SensorPollInfo built by Clone from _CurrentSensor, with
            // filtering settings applied by UpdatePollSensorFilterringSettings, rather than
            // _CurrentSensor itself.
            var sensorPollInfo = (SensorPollInfo)_CurrentSensor.Clone();
            UpdatePollSensorFilterringSettings(sensorPollInfo);
            if (_ElsaviaComDevice != null)
            {
                _ElsaviaComDevice.SensorToPoll = sensorPollInfo;
            }

            _ctrlFmax.SelectedIndexChanged += Fmax_SelectedIndexChanged;
            _ctrlFres.SelectedIndexChanged += Fres_SelectedIndexChanged;
        }
        /// <summary>
        /// Replaces the Fres choices with those allowed for fmax. Clearing the items drops the
        /// selection, so callers set it again afterwards.
        /// </summary>
        void FillFresDropList(int fmax)
        {
            _ctrlFres.Items.Clear();
            _ctrlFres.Items.AddRange(FftParameters.GetFresList(fmax).Select(o => o.ToString()).ToArray());
        }
        /// <summary>
        /// Changes only Fres, with the same detach, save and push steps as the Fmax handler.
        /// </summary>
        private void Fres_SelectedIndexChanged(object sender, EventArgs e)
        {
            _ctrlFmax.SelectedIndexChanged -= Fmax_SelectedIndexChanged;
            _ctrlFres.SelectedIndexChanged -= Fres_SelectedIndexChanged;
            double fres = double.Parse(_ctrlFres.SelectedItem.ToString());
            _CurrentSensor.Fres = fres;
            UpdateSensorPollInfoControls();
            _Cfg.Save();

            var sensorPollInfo = (SensorPollInfo)_CurrentSensor.Clone();
            UpdatePollSensorFilterringSettings(sensorPollInfo);
            if (_ElsaviaComDevice != null)
            {
                _ElsaviaComDevice.SensorToPoll = sensorPollInfo;
            }

            _ctrlFmax.SelectedIndexChanged += Fmax_SelectedIndexChanged;
            _ctrlFres.SelectedIndexChanged += Fres_SelectedIndexChanged;
        }
        /// <summary>
        /// Blank or non-integer text is reset to the current sensor's value, or to "1" when there
        /// is no current sensor. An integer is stored and saved only while a device exists, and no
        /// range check is made, so zero or a negative number is accepted as typed.
        /// </summary>
        private void AvgNumber_OnLeave(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(_ctrlAvgNumber.Text))
            {
                _ctrlAvgNumber.Text = _CurrentSensor?.AvgNumber.ToString() ?? "1";
            }
            else
            {
                if (!int.TryParse(_ctrlAvgNumber.Text, out int avgNumber))
                {
                    _ctrlAvgNumber.Text = _CurrentSensor?.AvgNumber.ToString() ?? "1";
                    return;
                }

                if (_ElsaviaComDevice != null)
                {
                    _CurrentSensor.AvgNumber = avgNumber;
                    _Cfg.Save();

                    SensorPollInfo sensorPollInfo = (SensorPollInfo)_CurrentSensor.Clone();
                    UpdatePollSensorFilterringSettings(sensorPollInfo);
                    _ElsaviaComDevice.SensorToPoll = sensorPollInfo;
                }
            }
        }
        /// <summary>
        /// Values from the dialog are applied only when both are positive. The Fres list is
        /// refilled for the new fmax before the sensor is updated and pushed to the device.
        /// </summary>
        private void _btnFFTSettings_Click(object sender, EventArgs e)
        {

            var dlg = new FormFFtsettings();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                int fmax = dlg.Fmax;
                double fres = dlg.Fres;

                if (fmax > 0 && fres > 0)
                {
                    _ctrlFmax.SelectedIndexChanged -= Fmax_SelectedIndexChanged;
                    _ctrlFres.SelectedIndexChanged -= Fres_SelectedIndexChanged;

                    FillFresDropList(fmax);
                    _CurrentSensor.Fmax = fmax;
                    _CurrentSensor.Fres = fres;
                    UpdateSensorPollInfoControls();
                    _Cfg.Save();

                    var sensorPollInfo = (SensorPollInfo)_CurrentSensor.Clone();
                    UpdatePollSensorFilterringSettings(sensorPollInfo);
                    if (_ElsaviaComDevice != null)
                    {
                        _ElsaviaComDevice.SensorToPoll = sensorPollInfo;
                    }

                    _ctrlFmax.SelectedIndexChanged += Fmax_SelectedIndexChanged;
                    _ctrlFres.SelectedIndexChanged += Fres_SelectedIndexChanged;
                }
            }
        }
        /// <summary>
        /// Passing null shows the connected/disconnected state, and any other string shows an
        /// error. The work runs on the thread pool, so the caller never waits for the UI update or
        /// the sleep that follows it.
        /// </summary>
        void SetStatusMessage(string Message = null)
        {
            if (Message != null)
                Task.Run(() => SetStatusErrMessage(Message));
            else
                Task.Run(() => SetStatusOKMessage());

        }
        void SetStatusErrMessage(string Message)
        {
            // From a pool thread the call is marshalled to the UI thread by Invoke, and the pool
            // thread then sleeps for 2000 ms before returning.
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)(() => SetStatusErrMessage(Message)));
                System.Threading.Thread.Sleep(2000);
                return;
            }
            // With no device the text is "Disconnected", whatever message was passed.
            if (_ElsaviaComDevice == null)
            {
                _ctrlStatus.Text = "Disconnected";
                _ctrlStatus.BackColor = Color.Tomato;

            }
            else
            {
                _ctrlStatus.Text = Message;
                _ctrlStatus.BackColor = Color.Tomato;

            }
        }
        /// <summary>
        /// Shows the connection state: red "Disconnected" with no device, otherwise green
        /// "Connected". The pool thread sleeps 200 ms after the Invoke.
        /// </summary>
        void SetStatusOKMessage()
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)(() => SetStatusOKMessage()));
                System.Threading.Thread.Sleep(200);
                return;
            }
            _ctrlStatus.Text = _ElsaviaComDevice == null ? "Disconnected" : "Connected";
            _ctrlStatus.BackColor = _ElsaviaComDevice == null ? Color.Tomato : Color.LightGreen;
        }

        /// <summary>
        /// Toggles whether raw data is shown as g values and redraws the raw-data charts with the
        /// new setting.
        /// </summary>
        private void toolStripEnableRaw_Click(object sender, EventArgs e)
        {
            _Cfg.ShowGValueRawData = !_Cfg.ShowGValueRawData;
            UpdateRawDataCharts();
        }
    }
}

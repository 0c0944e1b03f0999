/*
 * Builds and lays out the Windows Forms charts of two tabs: raw-data charts stacked in up to three
 * rows on the raw-data tab, and a three-by-three grid of acceleration, velocity and displacement
 * charts on the overalls tab. Each chart stores a ChartInfo in its Tag holding its id, grid
 * position and, for overall charts, a PeriodSelect; the layout methods read that Tag back to place
 * the chart. The raw post-paint handler reads the chart id from the ChartArea's Tag to find stored
 * raw data and draw a level line. Small switch helpers map a chart id to a device axis, Y value
 * type, interval, axis title, label format and chart title.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing;
using GalroRa.ElsaviaComClient.Configuration;
using GalroRa.ElsaviaComClient.Helpers;
//--------------------------------------------------------------------------
namespace GalroRa.ElsaviaComClient.Forms
{
public partial class FormMain : Form
  {
  //------------------------------------------------
  void AddRawDataChart(
    ChartInfo.ChartId Id, 
    ChartInfo.ChartPosition Position
  )
  {
  // Builds one raw-data chart with seven FastLine series, in this order: raw data, filtered data,
  // zero level, then positive and negative alert and danger thresholds. The order matters because
  // code below and DrawHorizontalLineOnRawChart reach the raw series as Series[0].
  Chart chart = new Chart();
  ChartArea chartArea = new ChartArea();
  Series series = new Series();
  Series seriesFiltered = new Series();
  Series seriesZeroLevel = new Series();
  Series seriesAlarmPos = new Series();
  Series seriesAlarmNeg = new Series();
  Series seriesDangerPos = new Series();
  Series seriesDangerNeg = new Series();
  Title title = new Title();

  // True when the configuration asks for g values or the device firmware is AirVibeSensor; it
  // switches the axis titles, the Y label format and the Y value type of the raw and threshold
  // series from integer to Double.
  bool HasUnits =  _Cfg.ShowGValueRawData 
    || _DeviceType == GalroRa.ElsaviaComDevice.Constants.FirmwareId.AirVibeSensor;

  //
  // chart
  //
  chart.BackColor = Color.White;
  chart.BorderlineColor = System.Drawing.Color.Transparent;
  //
  // chartArea
  //
  chartArea.AxisX.MajorGrid.LineColor = Color.Silver;
  chartArea.AxisX.Maximum = 0;
  chartArea.AxisX.Minimum = 0;
  // With a Number interval type, X grid lines fall every 32 sample positions.
  chartArea.AxisX.Interval = 32;
  chartArea.AxisX.IntervalType = DateTimeIntervalType.Number;
  chartArea.AxisX.MinorGrid.LineColor = Color.Gainsboro;
  chartArea.AxisX.ScaleBreakStyle.LineColor = Color.Silver;
  chartArea.AxisX.Title = HasUnits ? "time" : "Sample Number";
  chartArea.AxisX.TitleFont = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
  chartArea.AxisX.TitleForeColor = Color.DarkGray;
  chartArea.AxisX.TitleAlignment = System.Drawing.StringAlignment.Center;
  // Cursors and zoom on both axes let the user drag-select a region to zoom into.
  chartArea.CursorX.IsUserEnabled = true;
  chartArea.CursorX.IsUserSelectionEnabled = true;
  chartArea.AxisX.ScaleView.Zoomable = true;
  chartArea.CursorY.IsUserEnabled = true;
  chartArea.CursorY.IsUserSelectionEnabled = true;
  chartArea.AxisY.ScaleView.Zoomable = true;
  chartArea.AxisY.MajorGrid.LineColor = Color.Silver;
  chartArea.AxisY.MajorTickMark.LineColor = Color.Silver;
  // Y spans 0 to 65535, and an interval of 6553 gives ten divisions (6553 × 10 = 65530).
  // DrawHorizontalLineOnRawChart uses these same limits to skip levels outside the axis.
  chartArea.AxisY.Maximum = 65535;
  chartArea.AxisY.Minimum = 0;
  chartArea.AxisY.Interval = 6553;
  chartArea.AxisY.MinorGrid.LineColor = Color.Gainsboro;
  chartArea.AxisY.Title = HasUnits ? "Acc. (g)" : "Raw ADC Value";
  chartArea.AxisY.TitleFont = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
  chartArea.AxisY.TitleForeColor = Color.DarkBlue;
  chartArea.AxisY.LabelStyle = new LabelStyle { 
    Format = HasUnits ? "0.000" : "0" 
  };
  chartArea.Name = "ChartArea";
  // OnRawChartPostPaint casts this Tag straight back to ChartId, so it must hold a ChartId value.
  chartArea.Tag = Id;
  chart.ChartAreas.Add(chartArea);
  //
  // chart1
  //
  chart.Dock = DockStyle.None;
  chart.Location = new Point(0, 0);
  chart.Name = Id.ToString();
  chart.Size = new Size(0, 0);
  // PlaceRawDataChart reads Position from this ChartInfo; raw charts pass null because they have
  // no period panel.
  chart.Tag = new ChartInfo(Id, Position, null); // no period panel
  //
  // title1
  //
  title.Font = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
  title.Name = "Title1";
  title.Text = GetChartTitle(Id);
  chart.Titles.Add(title);
  //
  // series1
  //
  series.ChartArea = "ChartArea";
  series.ChartType = SeriesChartType.FastLine;
  series.Color = Color.Tomato;
  series.Name = "RawData";
  series.XValueType = ChartValueType.Int32;
  series.YValueType = HasUnits ? ChartValueType.Double : ChartValueType.Int32;
  chart.Series.Add(series);
  //
  // series2
  //
  seriesFiltered.ChartArea = "ChartArea";
  seriesFiltered.ChartType = SeriesChartType.FastLine;
  seriesFiltered.Color = Color.SteelBlue;
  seriesFiltered.Name = "FilteredData";
  seriesFiltered.XValueType = ChartValueType.Int32;
  // The filtered and zero-level series keep Int32 Y values whatever HasUnits says; only the raw
  // and threshold series follow it.
  seriesFiltered.YValueType = ChartValueType.Int32;
  chart.Series.Add(seriesFiltered);
  //
  // seriesZeroLevel
  //
  seriesZeroLevel.ChartArea = "ChartArea";
  seriesZeroLevel.ChartType = SeriesChartType.FastLine;
  seriesZeroLevel.Color = Color.Red;
  seriesZeroLevel.Name = "ZeroLevel";
  seriesZeroLevel.XValueType = ChartValueType.Int32;
  seriesZeroLevel.YValueType = ChartValueType.Int32;
  chart.Series.Add(seriesZeroLevel);
  //
  // seriesAlarmPos
  //
  seriesAlarmPos.ChartArea = "ChartArea";
  seriesAlarmPos.ChartType = SeriesChartType.FastLine;
  seriesAlarmPos.Color = Color.HotPink;
  // The alert and danger thresholds each use a pair of series, one above and one below, with the
  // pair sharing a colour.
  seriesAlarmPos.Name = "AlertThreshold+";
  seriesAlarmPos.XValueType = ChartValueType.Int32;
  seriesAlarmPos.YValueType = 
    HasUnits ? ChartValueType.Double : ChartValueType.Int32;
  chart.Series.Add(seriesAlarmPos);
  //
  // seriesAlarmNeg
  //
  seriesAlarmNeg.ChartArea = "ChartArea";
  seriesAlarmNeg.ChartType = SeriesChartType.FastLine;
  seriesAlarmNeg.Color = Color.HotPink;
  seriesAlarmNeg.Name = "AlertThreshold-";
  seriesAlarmNeg.XValueType = ChartValueType.Int32;
  seriesAlarmNeg.YValueType = 
    HasUnits ? ChartValueType.Double : ChartValueType.Int32;
  chart.Series.Add(seriesAlarmNeg);
  //
  // seriesDangerPos
  //
  seriesDangerPos.ChartArea = "ChartArea";
  seriesDangerPos.ChartType = SeriesChartType.FastLine;
  seriesDangerPos.Color = Color.Purple;
  seriesDangerPos.Name = "DangerThreshold+";
  seriesDangerPos.XValueType = ChartValueType.Int32;
  seriesDangerPos.YValueType = 
    HasUnits ? ChartValueType.Double : ChartValueType.Int32;
  chart.Series.Add(seriesDangerPos);
  //
  // seriesDangerNeg
  //
  seriesDangerNeg.ChartArea = "ChartArea";
  seriesDangerNeg.ChartType = SeriesChartType.FastLine;
  seriesDangerNeg.Color = Color.Purple;
  seriesDangerNeg.Name = "DangerThreshold-";
  seriesDangerNeg.XValueType = ChartValueType.Int32;
  seriesDangerNeg.YValueType = 
    HasUnits ? ChartValueType.Double : ChartValueType.Int32;
  chart.Series.Add(seriesDangerNeg);

  // Draws each raw point's value as a label; AVD charts turn this off.
  chart.Series[0].IsValueShownAsLabel = true;

  // The chart is added with zero size at the origin; it only gets a real place and size when
  // UpdateRawDataChartsLayout runs PlaceRawDataChart on it.
  _ctrlTabRawData.Controls.Add(chart);
  }
  //------------------------------------------------
  void OnRawChartPostPaint(object sender, ChartPaintEventArgs e)
    {
    // Post-paint fires for several chart elements; only the ChartArea pass draws, so the line is
    // painted once over the plot.
    ChartArea chartArea = e.ChartElement as ChartArea;
    if (null == chartArea)
      { return; }

    // The key pairs the selected sensor's RTU with this chart's id. If the stored raw data has no
    // entry for that pair, nothing is drawn.
    ChartInfo.ChartId chartId = (ChartInfo.ChartId)chartArea.Tag;
    ChartDataKey K = new ChartDataKey(_SelectedSensorRtu, chartId);
    if (!_RawChartData.ContainsKey(K))
      { return; }
    
    // A middle level of 0 is taken to mean there is no level to show.
    int value = _RawChartData[K].MiddleLevel;
    if (value == 0)
      { return; }

    // Draws the middle level as a one-pixel green horizontal line across the raw series' X extent.
    DrawHorizontalLineOnRawChart(sender as Chart, e, value, 
      new Pen(Color.Green, 1.0f)
    );
    }
  //------------------------------------------------
  void DrawHorizontalLineOnRawChart(
    Chart chart,
    ChartPaintEventArgs e,
    int Value, 
    Pen LinePen)
    {
    // Expects e.ChartElement to be a ChartArea, which the caller has already checked.
    Graphics graphics = e.ChartGraphics.Graphics;
    ChartArea chartArea = e.ChartElement as ChartArea;

    double yMin = chartArea.AxisY.Minimum;
    double yMax = chartArea.AxisY.Maximum;
    // For example, a value of 70000 against the raw chart's 0..65535 range returns without
    // drawing.
    if (Value < yMin || Value > yMax)
      { return; }

    // GetPositionFromAxis returns relative chart coordinates (percent of the chart), not pixels.
    // The line runs from X = 0 to the index of the last point in Series[0]; for 1024 points that
    // is X = 1023.
    float ptX1 = (float)e.ChartGraphics.GetPositionFromAxis(
      chartArea.Name, AxisName.X, 0
      );

    float ptX2 = (float)e.ChartGraphics.GetPositionFromAxis(
      chartArea.Name, AxisName.X, chart.Series[0].Points.Count - 1
      );

    float ptY = (float)e.ChartGraphics.GetPositionFromAxis(
      chartArea.Name, AxisName.Y, Value
      );

    PointF ptStart = PointF.Empty;
    PointF ptEnd = PointF.Empty;
    ptStart.X = ptX1;
    ptEnd.X = ptX2;
    ptStart.Y = ptY;
    ptEnd.Y = ptY;

    // Converts both relative points to absolute pixel coordinates, which Graphics.DrawLine needs.
    ptStart = e.ChartGraphics.GetAbsolutePoint(ptStart);
    ptEnd = e.ChartGraphics.GetAbsolutePoint(ptEnd);

    graphics.DrawLine(LinePen, ptStart, ptEnd);
    }
  //------------------------------------------------
  public static GalroRa.ElsaviaComDevice.Constants.Axis GetAxisFromChartId(
    ChartInfo.ChartId Id
    )
    {
    // Groups the raw, acceleration, velocity and displacement ids by letter: Axis1Raw and the X
    // ids give A1, Axis2Raw and the Y ids give A2, Axis3Raw and the Z ids give A3. Any other id,
    // such as the FFT ids, throws ArgumentException.
    switch (Id)
      {
      case ChartInfo.ChartId.Axis1Raw :
      case ChartInfo.ChartId.XAcceleration :
      case ChartInfo.ChartId.XVelocity:
      case ChartInfo.ChartId.XDisplacement:
        return GalroRa.ElsaviaComDevice.Constants.Axis.A1;

      case ChartInfo.ChartId.Axis2Raw :
      case ChartInfo.ChartId.YAcceleration :
      case ChartInfo.ChartId.YVelocity:
      case ChartInfo.ChartId.YDisplacement:
        return GalroRa.ElsaviaComDevice.Constants.Axis.A2;

      case ChartInfo.ChartId.Axis3Raw :
      case ChartInfo.ChartId.ZAcceleration :
      case ChartInfo.ChartId.ZVelocity:
      case ChartInfo.ChartId.ZDisplacement:
        return GalroRa.ElsaviaComDevice.Constants.Axis.A3;

      default:
        throw new ArgumentException();
      }
    }
  //------------------------------------------------
  void UpdateRawDataChartsLayout() {
    // With no controls on the tab there is nothing to place.
    if (_ctrlTabRawData.Controls.Count == 0)
      { return; }

    // Takes three 4-pixel gaps (above each chart) and a 4-pixel bottom margin out of the tab
    // height, then divides the rest by three. For example, a 616-pixel tab gives (616 − 16) / 3 =
    // 200.
    int chartHeight = (_ctrlTabRawData.Height - 4*3 - 4) / 3;
    int chartWidth = _ctrlTabRawData.Width;
    // Controls on the tab that are not Chart instances are skipped.
    foreach (object Obj in _ctrlTabRawData.Controls) {
      Chart chart = Obj as Chart;
      if (null != chart)
        { PlaceRawDataChart(chart, chartHeight, chartWidth); }
      }
    }
  //------------------------------------------------
  void PlaceRawDataChart(
    Chart Chart, 
    int ChartHeight, 
    int ChartWidth
    )
    {
    if (null == Chart)
      { return; }

    // A chart without a ChartInfo Tag has no position and is left where it is.
    ChartInfo ChartInfo = Chart.Tag as ChartInfo;
    if (null == ChartInfo)
      { return; }

    int x = 0;
    int y = 0;
    // Only the three left-column positions are handled; any other position leaves x and y at 0.
    // With a chart height of 200, TopLeft is at y = 4, MiddleLeft at 4×2 + 200 = 208 and
    // BottomLeft at 4×3 + 400 = 412, ending at 612.
    switch (ChartInfo.Position) {
      case ChartInfo.ChartPosition.TopLeft :
        x = 4;
        y = 4;
        break;

      case ChartInfo.ChartPosition.MiddleLeft :
        x = 4;
        y = 4*2 + ChartHeight;
        break;

      case ChartInfo.ChartPosition.BottomLeft :
        x = 4;
        y = 4*3 + ChartHeight*2;
        break;
      }

    Chart.Location = new Point(x, y);
    Chart.Height = ChartHeight;
    // The width is the full tab width even though x is 4.
    Chart.Width = ChartWidth;
    }
  //------------------------------------------------
  void SetupAVDCharts() {
    // Clearing removes both the charts and their PeriodSelect controls before all nine are
    // rebuilt.
    _ctrlTabOveralls.Controls.Clear();

    // Rows go Y, X, Z from top to bottom; columns go acceleration, velocity, displacement from
    // left to right.
    AddAVDChart(ChartInfo.ChartId.YAcceleration, ChartInfo.ChartPosition.TopLeft);
    AddAVDChart(ChartInfo.ChartId.YVelocity, ChartInfo.ChartPosition.TopMiddle);
    AddAVDChart(ChartInfo.ChartId.YDisplacement, ChartInfo.ChartPosition.TopRight);

    AddAVDChart(ChartInfo.ChartId.XAcceleration, ChartInfo.ChartPosition.MiddleLeft);
    AddAVDChart(ChartInfo.ChartId.XVelocity, ChartInfo.ChartPosition.MiddleMiddle);
    AddAVDChart(ChartInfo.ChartId.XDisplacement, ChartInfo.ChartPosition.MiddleRight);

    AddAVDChart(ChartInfo.ChartId.ZAcceleration, ChartInfo.ChartPosition.BottomLeft);
    AddAVDChart(ChartInfo.ChartId.ZVelocity, ChartInfo.ChartPosition.BottomMiddle);
    AddAVDChart(ChartInfo.ChartId.ZDisplacement, ChartInfo.ChartPosition.BottomRight);

    // Both calls run after every chart and PeriodSelect has been added to the tab.
    SetVisibleDisplacementControls();
    UpdateAVDChartsLayout();
    }
  //------------------------------------------------
  void AddAVDChart(
    ChartInfo.ChartId Id, 
    ChartInfo.ChartPosition Position
    )
    {
  // Creates a chart together with its own PeriodSelect and links the two both ways: the chart's
  // ChartInfo holds the PeriodSelect, and the PeriodSelect's Tag holds the chart.
  Chart chart = new Chart();
  ChartArea chartArea = new ChartArea();
  Series series = new Series();
  Title title = new Title();

  PeriodSelect periodSelect = new PeriodSelect();

  //
  // chart
  //
  chart.BackColor = Color.White;
  chart.BorderlineColor = System.Drawing.Color.Transparent;
  //
  // chartArea
  //
  chartArea.AxisX.MajorGrid.LineColor = Color.Silver;
  chartArea.AxisX.Maximum = 0;
  chartArea.AxisX.Minimum = 0;
  // Both axes start with 0 limits and interval 0 on X.
  chartArea.AxisX.Interval = 0;
  chartArea.AxisX.IntervalType = DateTimeIntervalType.Number;
  chartArea.AxisX.MinorGrid.LineColor = Color.Gainsboro;
  chartArea.AxisX.ScaleBreakStyle.LineColor = Color.Silver;
  chartArea.AxisX.Title = "time";
  chartArea.AxisX.TitleFont = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
  chartArea.AxisX.TitleForeColor = Color.DarkGray;
  chartArea.AxisX.TitleAlignment = System.Drawing.StringAlignment.Center;
  // The scroll bar is drawn inside the plot area and lets the user move a zoomed X view.
  chartArea.AxisX.ScrollBar.Size = 15;
  chartArea.AxisX.ScrollBar.IsPositionedInside = true;
  chartArea.CursorX.IsUserEnabled = true;
  chartArea.CursorX.IsUserSelectionEnabled = true;
  chartArea.AxisX.ScaleView.Zoomable = true;
  chartArea.AxisX.ScrollBar.BackColor = Color.Transparent;
  chartArea.AxisX.ScrollBar.ButtonColor = Color.MintCream;
  chartArea.AxisX.ScrollBar.LineColor = Color.DarkGray;

  chartArea.AxisY.MajorGrid.LineColor = Color.Silver;
  chartArea.AxisY.MajorTickMark.LineColor = Color.Silver;
  chartArea.AxisY.Maximum = 0;
  chartArea.AxisY.Minimum = 0;
  chartArea.AxisY.Interval = 0.5;
  chartArea.AxisY.IntervalType = DateTimeIntervalType.Number;
  chartArea.AxisY.MinorGrid.LineColor = Color.Gainsboro;
  // The Y title depends on the id and on the configured units; the label format depends only on
  // the id.
  chartArea.AxisY.Title = GetAxisYTitle(Id);
  chartArea.AxisY.TitleFont = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
  chartArea.AxisY.TitleForeColor = Color.DarkBlue;
  chartArea.AxisY.LabelStyle = new LabelStyle { 
    Format = GetAxisYFormat(Id) 
  };

  // Unlike the raw chart area, this area gets no ChartId Tag.
  chartArea.Name = "ChartArea";
  chart.ChartAreas.Add(chartArea);
  //
  // chart1
  //
  chart.Dock = DockStyle.None;
  chart.Location = new Point(0, 0);
  chart.Name = Id.ToString();
  chart.Size = new Size(0, 0);
  chart.Tag = new ChartInfo(Id, Position, periodSelect); 
  //
  // title1
  //
  title.Font = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
  title.Name = "Title1";
  title.Text = GetChartTitle(Id);
  chart.Titles.Add(title);
  //
  // series1
  //
  series.ChartArea = "ChartArea";
  series.ChartType = SeriesChartType.FastLine;
  series.Color = Color.Tomato;
  series.Name = "data";
  series.XValueType = ChartValueType.Int32;
  // Double for every id here, since only the raw ids map to Int32.
  series.YValueType = GetAxisYValueType(Id);
  chart.Series.Add(series);
  chart.Series[0].IsValueShownAsLabel = false;

  // Tooltip text for this chart comes from Chart_GetToolTipText2.
  chart.GetToolTipText += new EventHandler<System.Windows.Forms.DataVisualization.Charting.ToolTipEventArgs>(Chart_GetToolTipText2);

  _ctrlTabOveralls.Controls.Add(chart);

  // The PeriodSelect is hidden at first and raises PeriodChanged into AVDChart_onPeriodChanged.
  // Its Tag gives it a reference back to its chart.
  periodSelect.PeriodChanged += new PeriodSelect.PeriodChangedHandle(AVDChart_onPeriodChanged);
  periodSelect.Tag = chart;
  periodSelect.Visible = false;
  _ctrlTabOveralls.Controls.Add(periodSelect);
  }
  //------------------------------------------------
  ChartValueType GetAxisYValueType(
    ChartInfo.ChartId Id
    ) 
    {
    // Every id except the three raw ids gets Double.
    ChartValueType ValueType = ChartValueType.Double;
    switch (Id)
      {
      case ChartInfo.ChartId.Axis1Raw :
        ValueType = ChartValueType.Int32;
        break;

      case ChartInfo.ChartId.Axis2Raw :
        ValueType = ChartValueType.Int32;
        break;

      case ChartInfo.ChartId.Axis3Raw :
        ValueType = ChartValueType.Int32;
        break;
      }

    return ValueType;
    }
  //------------------------------------------------
  double GetAxisYInterval(
    ChartInfo.ChartId Id
    ) 
    {
    // Any id not listed, such as the FFT ids, falls back to 0.1. Raw ids get 1.0, acceleration ids
    // 0.001, and velocity and displacement ids 0.01.
    double Interval = 0.1;
    switch (Id) 
      {
      case ChartInfo.ChartId.Axis1Raw :
        Interval = 1.0;
        break;

      case ChartInfo.ChartId.Axis2Raw :
        Interval = 1.0;
        break;

      case ChartInfo.ChartId.Axis3Raw :
        Interval = 1.0;
        break;

      case ChartInfo.ChartId.XAcceleration :
        Interval = 0.001;
        break;

      case ChartInfo.ChartId.YAcceleration :
        Interval = 0.001;
        break;

      case ChartInfo.ChartId.ZAcceleration :
        Interval = 0.001;
        break;

      case ChartInfo.ChartId.XVelocity:
        Interval = 0.01;
        break;

      case ChartInfo.ChartId.YVelocity:
        Interval = 0.01;
        break;

      case ChartInfo.ChartId.ZVelocity:
        Interval = 0.01;
        break;

      case ChartInfo.ChartId.XDisplacement:
        Interval = 0.01;
        break;

      case ChartInfo.ChartId.YDisplacement:
        Interval = 0.01;
        break;

      case ChartInfo.ChartId.ZDisplacement:
        Interval = 0.01;
        break;
      } 

    return Interval;
    }
  //------------------------------------------------
  string GetAxisYTitle(
    ChartInfo.ChartId Id
    ) 
    {
    // Imperial labels are the default and are replaced when the configured units are Metric. Ids
    // not listed keep "Unknown".
    string Title = "Unknown";
    string StrAccRms = "Acc. RMS (g)";
    string StrVelRms = "Vel. RMS (in/s)";
    string StrDisplPpk = "Displ. Pk-Pk (mils)";
    if (_Cfg.Units == ElsaviaComSignalProcessing.Units.Metric) {
      StrAccRms = "Acc. RMS (mm/ss)";
      StrVelRms = "Vel. RMS (mm/s)";
      StrDisplPpk = "Displ. Pk-Pk (µm)";
      }

    switch (Id) 
      {
      case ChartInfo.ChartId.XFftAccel :
        Title = StrAccRms;
        break;

      case ChartInfo.ChartId.YFftAccel :
        Title = StrAccRms;
        break;

      case ChartInfo.ChartId.ZFftAccel :
        Title = StrAccRms;
        break;

      case ChartInfo.ChartId.Axis1Raw :
        Title = "Raw ticks";
        break;

      case ChartInfo.ChartId.Axis2Raw :
        Title = "Raw ticks";
        break;

      case ChartInfo.ChartId.Axis3Raw :
        Title = "Raw ticks";
        break;

      case ChartInfo.ChartId.XAcceleration :
        Title = StrAccRms;
        break;

      case ChartInfo.ChartId.YAcceleration :
        Title = StrAccRms;
        break;

      case ChartInfo.ChartId.ZAcceleration :
        Title = StrAccRms;
        break;

      case ChartInfo.ChartId.XVelocity:
        Title = StrVelRms;
        break;

      case ChartInfo.ChartId.YVelocity:
        Title = StrVelRms;
        break;

      case ChartInfo.ChartId.ZVelocity:
        Title = StrVelRms;
        break;

      case ChartInfo.ChartId.XDisplacement:
        Title = StrDisplPpk;
        break;

      case ChartInfo.ChartId.YDisplacement:
        Title = StrDisplPpk;
        break;

      case ChartInfo.ChartId.ZDisplacement:
        Title = StrDisplPpk;
        break;
      }

    return Title;
    }
  //------------------------------------------------
  string GetAxisYFormat(
    ChartInfo.ChartId Id
    ) 
    {
    // Ids not listed, such as the FFT ids, fall back to "0.0". Acceleration uses three decimals,
    // velocity and displacement two, and raw ids get an empty format.
    string Format = "0.0";

    switch (Id) 
      {
      case ChartInfo.ChartId.Axis1Raw :
        Format = "";
        break;

      case ChartInfo.ChartId.Axis2Raw :
        Format = "";
        break;

      case ChartInfo.ChartId.Axis3Raw :
        Format = "";
        break;

      case ChartInfo.ChartId.XAcceleration :
        Format = "0.000";
        break;

      case ChartInfo.ChartId.YAcceleration :
        Format = "0.000";
        break;

      case ChartInfo.ChartId.ZAcceleration :
        Format = "0.000";
        break;

      case ChartInfo.ChartId.XVelocity:
        Format = "0.00";
        break;

      case ChartInfo.ChartId.YVelocity:
        Format = "0.00";
        break;

      case ChartInfo.ChartId.ZVelocity:
        Format = "0.00";
        break;

      case ChartInfo.ChartId.XDisplacement:
        Format = "0.00";
        break;

      case ChartInfo.ChartId.YDisplacement:
        Format = "0.00";
        break;

      case ChartInfo.ChartId.ZDisplacement:
        Format = "0.00";
        break;
      } 

    return Format;
    }
  //------------------------------------------------
  string GetChartTitle(
    ChartInfo.ChartId Id
    ) 
    {
    // Titles label the Y ids and Axis2Raw as "Axis 1", the X ids and Axis1Raw as "Axis 2", and the
    // Z ids and Axis3Raw as "Axis 3". Any other id gives "Unknown".
    string Title = "Unknown";

    switch (Id) 
      {
      case ChartInfo.ChartId.XFftAccel :
        Title = "Axis 2: Acceleration FFT";
        break;

      case ChartInfo.ChartId.YFftAccel :
        Title = "Axis 1: Acceleration FFT";
        break;

      case ChartInfo.ChartId.ZFftAccel :
        Title = "Axis 3: Acceleration FFT";
        break;

      case ChartInfo.ChartId.Axis1Raw :
        Title = "Axis 2: Raw data";
        break;

      case ChartInfo.ChartId.XAcceleration :
        Title = "Axis 2: Acceleration";
        break;

      case ChartInfo.ChartId.XVelocity:
        Title = "Axis 2: Velocity";
        break;

      case ChartInfo.ChartId.XDisplacement:
        Title = "Axis 2: Displacement";
        break;

      case ChartInfo.ChartId.Axis2Raw :
        Title = "Axis 1: Raw data";
        break;

      case ChartInfo.ChartId.YAcceleration :
        Title = "Axis 1: Acceleration";
        break;

      case ChartInfo.ChartId.YVelocity:
        Title = "Axis 1: Velocity";
        break;

      case ChartInfo.ChartId.YDisplacement:
        Title = "Axis 1: Displacement";
        break;

      case ChartInfo.ChartId.Axis3Raw :
        Title = "Axis 3: Raw data";
        break;

      case ChartInfo.ChartId.ZAcceleration :
        Title = "Axis 3: Acceleration";
        break;

      case ChartInfo.ChartId.ZVelocity:
        Title = "Axis 3: Velocity";
        break;

      case ChartInfo.ChartId.ZDisplacement:
        Title = "Axis 3: Displacement";
        break;
      } 
  
    return Title;
    }
  //------------------------------------------------
  }
}

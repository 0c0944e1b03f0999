using System;

namespace GalroRa.ElsaviaComClient.Helpers
{
    /// <summary>
    /// One value of a chart and the time it was measured
    /// </summary>
    public class ChartItem
    {
        public DateTime Time { get; set; }
        public double Value { get; set; }

        /// <summary>
        /// Time and value are kept as given; nothing here converts time zones or checks the value.
        /// </summary>
        public ChartItem(DateTime time, double value)
        {
            Time = time;
            Value = value;
        }
    }

    /// <summary>
    /// Extra data of a raw chart
    /// </summary>
    public class RawChartData
    {
        public int MiddleLevel { get; set; }
    }

    /// <summary>
    /// One message of the Messages tab
    /// </summary>
    public class MessageBuffer
    {
        public bool Iserror { get; set; }
        public string Text { get; set; }
        public DateTime TimeStamp { get; set; }
    }
}

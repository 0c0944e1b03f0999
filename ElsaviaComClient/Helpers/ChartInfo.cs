namespace GalroRa.ElsaviaComClient.Helpers
{
    /// <summary>
    /// What a chart shows and where it sits on its tab (kept in Chart.Tag)
    /// </summary>
    public class ChartInfo
    {
        /// <summary>
        /// Values number from 0 in the listed order, so reordering or inserting changes the number
        /// behind every stored or cast id.
        /// </summary>
        public enum ChartId
        {
            XAcceleration,
            YAcceleration,
            ZAcceleration,
            XVelocity,
            YVelocity,
            ZVelocity,
            XDisplacement,
            YDisplacement,
            ZDisplacement,
            Axis1Raw,
            Axis2Raw,
            Axis3Raw,
            XFftAccel,
            YFftAccel,
            ZFftAccel
        }

        /// <summary>
        /// The nine cells of a 3 × 3 grid, row by row.
        /// </summary>
        public enum ChartPosition
        {
            TopLeft,
            TopMiddle,
            TopRight,
            MiddleLeft,
            MiddleMiddle,
            MiddleRight,
            BottomLeft,
            BottomMiddle,
            BottomRight
        }

        public ChartId Id { get; private set; }
        public ChartPosition Position { get; private set; }
        /// <summary>
        /// Period selector under the chart (null when the chart has none)
        /// </summary>
        public PeriodSelect ps { get; private set; }

        /// <summary>
        /// periodSelect may be null for charts without a period selector.
        /// </summary>
        public ChartInfo(ChartId id, ChartPosition position, PeriodSelect periodSelect)
        {
            Id = id;
            Position = position;
            ps = periodSelect;
        }
    }
}

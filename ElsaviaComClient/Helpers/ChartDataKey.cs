namespace GalroRa.ElsaviaComClient.Helpers
{
    /// <summary>
    /// Key of the chart data of one sensor (RTU) and one chart
    /// </summary>
    public class ChartDataKey
    {
        public int Rtu { get; private set; }
        public ChartInfo.ChartId Id { get; private set; }

        public ChartDataKey(int rtu, ChartInfo.ChartId id)
        {
            Rtu = rtu;
            Id = id;
        }

        /// <summary>
        /// Equal only when both RTU and chart id match, which keeps Equals consistent with
        /// GetHashCode so the key works in hash lookups.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as ChartDataKey;
            return other != null && other.Rtu == Rtu && other.Id == Id;
        }

        public override int GetHashCode()
        {
            // Multiplying by 397 spreads RTUs apart before the XOR, e.g. rtu 2 with XVelocity (3):
            // 794 ^ 3 = 793.
            return unchecked((Rtu * 397) ^ (int)Id);
        }
    }
}

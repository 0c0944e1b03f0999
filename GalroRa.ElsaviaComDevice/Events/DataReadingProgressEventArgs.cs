using System;

namespace GalroRa.ElsaviaComDevice.Events
{
    /// <summary>
    /// This class is argument of event executing after each record has been read from sensor
    /// </summary>
    public class DataReadingProgressEventArgs : EventArgs
    {
        /// <summary>
        /// total number of records
        /// </summary>
        public int MaxRecords;

        /// <summary>
        /// current record
        /// </summary>
        public int CurRecord;

        /// <summary>
        /// Values are stored as given, with no range check. For example, CurRecord 3 and MaxRecords
        /// 10 means 30 percent done.
        /// </summary>
        public DataReadingProgressEventArgs(int MaxRecords, int CurRecord)
        {
            this.MaxRecords = MaxRecords;
            this.CurRecord = CurRecord;
        }
    }
}

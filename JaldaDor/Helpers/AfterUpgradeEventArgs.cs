/*
 * Event data for the end of an upgrade, kept in two public flags; the parameterless constructor
 * leaves both false, and the other sets them directly.
 */
using System;

namespace JaldaDor.Helpers
{
    public class AfterUpgradeEventArgs : EventArgs
    {
        public bool IsCancelled;
        public bool IsFailed;

        public AfterUpgradeEventArgs()
        {
            IsFailed = false;
            IsCancelled = false;
        }

        public AfterUpgradeEventArgs(bool isFailed, bool isCancelled)
        {
            IsFailed = isFailed;
            IsCancelled = isCancelled;
        }
    }
}

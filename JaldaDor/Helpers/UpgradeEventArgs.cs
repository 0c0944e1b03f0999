/*
 * Three EventArgs types, each holding one public field set by its constructor: message text, error
 * text, or an integer progress. No constructor checks its argument, so null text or any integer
 * passes through.
 */
using System;

namespace JaldaDor.Helpers
{
    public class UpgradeMessageEventArgs : EventArgs
    {
        public string Message;

        public UpgradeMessageEventArgs(string msg)
        {
            Message = msg;
        }
    }

    public class UpgradeErrorEventArgs : EventArgs
    {
        public string Message;

        public UpgradeErrorEventArgs(string msg)
        {
            Message = msg;
        }
    }

    public class UpgradeProgressEventArgs : EventArgs
    {
        public int Progress;

        public UpgradeProgressEventArgs(int progress)
        {
            Progress = progress;
        }
    }
}

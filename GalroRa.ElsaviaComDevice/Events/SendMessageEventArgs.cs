/*
 * Event data pairing a text message with an optional exception, which stays null when the caller
 * omits it.
 */
using System;

namespace GalroRa.ElsaviaComDevice.Events
{
    public class SendMessageEventArgs : EventArgs
    {
        public string Message { get; set; }
        public Exception Exception { get; set; }

        public SendMessageEventArgs(string Message, Exception Exception = null)
        {
            this.Message = Message;
            this.Exception = Exception;
        }
    }
}

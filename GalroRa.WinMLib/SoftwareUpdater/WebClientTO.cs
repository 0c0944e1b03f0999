/*
 * A WebClient that sets the Timeout property, in milliseconds, on each request it creates, by
 * overriding GetWebRequest.
 */
using System;
using System.Net;

namespace GalroRa.WinMLib.SoftwareUpdater
{
    /// <summary>
    /// WebClient with a request timeout in milliseconds.
    /// </summary>
    public class WebClientTO : WebClient
    {
        public int Timeout { get; set; }

        public WebClientTO(int timeout)
        {
            Timeout = timeout;
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            if (request != null)
            {
                // The timeout is read whenever a request is created, so changing Timeout only
                // affects requests made after the change.
                request.Timeout = Timeout;
            }
            return request;
        }
    }
}

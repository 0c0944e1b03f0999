using System;
using System.Collections.Generic;

namespace GalroRa.WinMLib.SoftwareUpdater
{
    /// <summary>
    /// Version information read from the web server's version info file.
    /// </summary>
    public class SoftwareInfo
    {
        public string Id { get; set; }
        public string Version { get; set; }
        public string ReleaseDate { get; set; }
        public string SetupFileUrl { get; set; }
        public List<string> ChangesList { get; set; } = new List<string>();
        /// <summary>
        /// When IsFailed is true, Exception holds the cause and the other fields may be only partly
        /// filled.
        /// </summary>
        public bool IsFailed { get; set; }
        public Exception Exception { get; set; }
    }
}

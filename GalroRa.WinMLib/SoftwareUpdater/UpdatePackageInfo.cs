/*
 * Result of a setup download, with failure and cancel flags, the exception and the local path of
 * the file.
 */
using System;

namespace GalroRa.WinMLib.SoftwareUpdater
{
    public class UpdatePackageInfo
    {
        public bool IsFailed { get; set; }
        public bool IsCanceled { get; set; }
        public Exception Excetion { get; set; }
        public string PathToFile { get; set; }        
    }
}

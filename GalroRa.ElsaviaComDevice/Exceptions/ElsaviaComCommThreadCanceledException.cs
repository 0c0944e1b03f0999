/*
 * Internal exception with no message or extra data, visible only within its assembly.
 */
using System;

namespace GalroRa.ElsaviaComDevice.Exceptions
{
    internal class ElsaviaComCommThreadCanceledException : Exception
    {
        public ElsaviaComCommThreadCanceledException() { }
    }
}

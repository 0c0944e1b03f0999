/*
 * Exception with no message, inner exception or extra fields of its own.
 */
using System;

namespace GalroRa.ElsaviaComDevice.Exceptions
{
    public class ElsaviaComConnectException : Exception
    {
        public ElsaviaComConnectException() : base()  { }
    }
}

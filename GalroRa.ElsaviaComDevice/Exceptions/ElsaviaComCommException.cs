/*
 * Exception carrying an integer Code that every constructor sets to 0, plus a public constant
 * ModbusFailureLimit of 1.
 */
using System;

namespace GalroRa.ElsaviaComDevice.Exceptions
{
    public class ElsaviaComCommException : Exception
    {
        public const int ModbusFailureLimit = 1;
        public int Code;

        public ElsaviaComCommException() { Code = 0; }
        public ElsaviaComCommException(string Message) : base(Message) { Code = 0; }
        public ElsaviaComCommException(string Message, Exception Inner) : base(Message, Inner) { Code = 0; }

    }
}

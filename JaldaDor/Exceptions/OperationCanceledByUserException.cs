/*
 * Exception with only a parameterless constructor, so it carries no message.
 */
using System;

namespace JaldaDor.Exceptions
{
    public class OperationCanceledByUserException : Exception
    {
        public OperationCanceledByUserException() { }
    }
}

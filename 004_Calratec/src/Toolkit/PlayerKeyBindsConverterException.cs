/*
 * Raised when one key-binds slot holds both a mouse button and a key.
 */
using System;

namespace Calratec.Toolkit
{

    public class PlayerKeyBindsConverterException : Exception
    {
        public PlayerKeyBindsConverterException(string message) : base(message)
        {
        }
    }
}

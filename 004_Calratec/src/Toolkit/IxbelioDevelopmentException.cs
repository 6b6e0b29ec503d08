/*
 * The parameterless constructor uses a fixed default message, and the string constructor appends a
 * non-blank message to it after a newline. The inner-exception constructor uses its message
 * unchanged and falls back to the default only on null.
 */
using System;
using System.Runtime.Serialization;

namespace Calratec.Toolkit
{

    public class IxbelioDevelopmentException : Exception
    {
        private const string DefaultMessage = "The name's Robin and my code has been slammed.";
        protected IxbelioDevelopmentException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public IxbelioDevelopmentException() : base(DefaultMessage)
        {

        }

        public IxbelioDevelopmentException(string message) : base(string.IsNullOrWhiteSpace(message) ? DefaultMessage : DefaultMessage + "\n" + message)
        {

        }

        public IxbelioDevelopmentException(string message, Exception innerException) : base(message ?? DefaultMessage, innerException)
        {

        }
    }
}

/*
 * Exception type for UI errors, offering the standard empty, message and
 * message-with-inner-exception constructors of Exception.
 */
using System;

namespace Calratec.CalratecUI.Exceptions;

public class CalratecUiException : Exception
{
    public CalratecUiException()
    {
    }

    public CalratecUiException(string message) : base(message)
    {
    }

    public CalratecUiException(string message, Exception innerException) : base(message, innerException)
    {
    }
}

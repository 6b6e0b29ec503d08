/*
 * Exception that carries a separate title and body text; the base Exception message stays at its
 * default.
 */
using System;

namespace Calratec.CalratecUI.Exceptions;

public class SpecialMessageException : Exception
{
    public string TitleMessage;

    public string BodyMessage;

    public SpecialMessageException(string titleMessage, string bodyMessage)
    {
        TitleMessage = titleMessage;
        BodyMessage = bodyMessage;
    }
}

/*
 * An exception that carries only a message and adds no members of its own.
 */
using System;

namespace Calratec.Spellbook.Exceptions
{
    public class SpellNotFoundException : Exception
    {
        public SpellNotFoundException(string message) : base(message)
        {
        }
    }
}

/*
 * Holds a table of string pairs in a public array field.
 */
using System.Dynamic;

namespace Calratec.Dialogue
{
    public class YarnStrings
    {
        public (string, string)[] StringTable;
    }
}

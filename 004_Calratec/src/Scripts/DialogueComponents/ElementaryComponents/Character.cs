/*
 * A visible unit of dialogue text, usually one character. It stays unready until its first Update,
 * which always finishes it and charges 1/Speed seconds. Its length then counts toward the
 * visible-character index. Continue has no effect on it. ToString renders the text as an escaped
 * literal for debug output.
 */
using System.Text;

namespace Calratec.Scripts.DialogueComponents.ElementaryComponents
{
    internal class Character : IDialogueComponent
    {
        private readonly string _character;
        private bool _isReady;

        public Character(string c)
        {
            _character = c;
        }

        public Character(char c)
        {
            _character = c.ToString();
        }

        public bool IsReady()
        {
            return _isReady;
        }

        public int GetCurrentCharacterIndex()
        {
            return 0;
        }

        public string GetFinishedTextToDisplay()
        {
            return _character;
        }

        public int GetLength()
        {
            return _character.Length;
        }

        public bool Continue()
        {
            return false;
        }

        public void Update(ref double dt, DialogueInfo info)
        {
            // With Speed 0 this subtracts infinity, so each Update call reveals exactly one
            // character.
            dt -= 1f / info.Speed;
            _isReady = true;
        }

        public override string ToString()
        {
            StringBuilder literal = new StringBuilder(_character.Length + 2);
            foreach (var c in _character)
            {
                switch (c)
                {
                    case '\'': literal.Append("\\'"); break;
                    case '"': literal.Append("\\\""); break;
                    case '\\': literal.Append("\\\\"); break;
                    case '\0': literal.Append("\\0"); break;
                    case '\a': literal.Append("\\a"); break;
                    case '\b': literal.Append("\\b"); break;
                    case '\f': literal.Append("\\f"); break;
                    case '\n': literal.Append("\\n"); break;
                    case '\r': literal.Append("\\r"); break;
                    case '\t': literal.Append("\\t"); break;
                    case '\v': literal.Append("\\v"); break;
                    default:
                        if (c >= ' ' && c <= '~')
                        {
                            literal.Append(c);
                        }
                        else
                        {
                            literal.Append("\\u");
                            literal.Append(((int)c).ToString("x4"));
                        }
                        break;
                }
            }
            return literal.ToString();
        }
    }
}

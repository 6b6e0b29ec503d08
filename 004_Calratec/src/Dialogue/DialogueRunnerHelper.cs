using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Calratec.Dialogue
{
    public static class DialogueRunnerHelper
    {
        /// <summary>
        /// Splits command text on whitespace. Double quotes group words, and inside quotes only \\
        /// and \" are escapes. For example, HandInItem "a b" 20 becomes HandInItem, a b, 20. Input
        /// is Unicode-normalized first.
        /// </summary>
        public static IEnumerable<string> SplitCommandText(string input)
        {
            var reader = new System.IO.StringReader(input.Normalize());
            List<string> options = new List<string>();
            StringBuilder result = new StringBuilder();
            int read;
            while ((read = reader.Read()) != -1)
            {
                // Discard any whitespace
                if (char.IsWhiteSpace((char)read))
                {
                    // Stop reading the current option, if it exists
                    if (result.Length > 0)
                    {
                        // Add the option to the list and prepare to read in a
                        // new one.
                        options.Add(result.ToString());
                        result.Clear();
                    }
                }
                else if (read == '"')
                {
                    while (true)
                    {
                        // We're quoting this option. Keep reading until we
                        // see a closing quote.
                        read = reader.Read();

                        // An unterminated quote keeps everything to the end as one last option.
                        if (read == -1)
                        {
                            // We're at the end of the input string. Add the
                            // option we're currently reading, and exit the
                            // function.
                            options.Add(result.ToString());
                            return options;
                        }
                        else if (read == '\\')
                        {
                            // We've read an escape character. Read the next
                            // character and add it to this option, regardless
                            // of what it is.

                            var next = reader.Peek();

                            if (next == '\\' || next == '"')
                            {
                                // This is either a literal backslash or a
                                // literal quote
                                reader.Read();
                                result.Append((char)next);
                            }
                            else
                            {
                                // This is just a single backslash. Yank it in
                                result.Append((char)read);
                            }
                        }
                        else if (read == '"')
                        {
                            // We've found the end of the quoted part of this
                            // option.
                            break;
                        }
                        else
                        {
                            result.Append((char)read);
                        }
                    }

                    // We've reached the end of the quoted part of this option;
                    // add it and prepare for a new one
                    options.Add(result.ToString());
                    result.Clear();
                }
                else
                {
                    result.Append((char)read);
                }
            }

            // We've hit the end of the string; add what we have if we have
            // anything
            if (result.Length > 0)
            {
                options.Add(result.ToString());
            }

            return options;
        }
    }
}

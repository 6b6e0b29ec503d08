/*
 * Turns a raw dialogue string into a tree of timed components and then plays that tree back.
 * ConvertText must run before Update, Continue, GetVisibleCharacters or IsReady, because it
 * creates the DialogueSimulator they all forward to. Parsing walks _text with the shared cursor
 * _index: components collect in the current Word, finished Words go into the current Sentence, and
 * finished Sentences go into the simulator. The helper methods read and advance that same cursor.
 * Two-character '<' commands become pauses or waits, and '/' layout commands become SkippedString
 * pieces. Playback spends the caller's dt according to DialogueInfo.Speed, and ButtonPressWait and
 * InstantContinue call back into this object.
 */
using System;
using Calratec.Scripts.DialogueComponents;
using Calratec.Scripts.DialogueComponents.ElementaryComponents;

namespace Calratec.Scripts
{
    public class CandideDialogue
    {
        /// <summary>
        /// Raised through InvokeFinish, which an InstantContinue component calls the first time it
        /// is updated.
        /// </summary>
        public event EventHandler InvokeContinue;

        /// <summary>
        /// Concatenation of every component's finished text, set at the end of ConvertText. It
        /// drops pause and wait commands but keeps layout command text, since SkippedString returns
        /// its raw substring.
        /// </summary>
        public string TextWithoutCommands { get; private set; } = string.Empty;

        /// <summary>
        /// Set to true by a pending ButtonPressWait whenever it is checked or updated, and cleared
        /// by Continue.
        /// </summary>
        public bool IsWaitingForInput;

        /// <summary>
        /// Letters accepted as the first command character right after the indicator;
        /// IsRichTextLayoutCommand rejects any other letter.
        /// </summary>
        public const string RichTextCommands = "cefistv";
        public char RichTextLayoutCommandIndicator = '/';
        /// <summary>
        /// When false, IsRichTextLayoutCommand rejects everything, so the indicator is added as a
        /// plain character.
        /// </summary>
        public bool EnableRichTextLayoutCommands = true;

        /// <summary>
        /// Shared by every component during Update; its Speed sets how many seconds each Character
        /// costs.
        /// </summary>
        public readonly DialogueInfo DialogueInfo;

        private readonly string _text;
        private DialogueSimulator _dialogueSimulator;
        /// <summary>
        /// Parse cursor into _text, shared by ConvertText and the Identify and Process helpers,
        /// which move it past the text they consume.
        /// </summary>
        private int _index;
        /// <summary>
        /// True after '.', '!' or '?' until the next space or newline closes the sentence.
        /// </summary>
        private bool _sentenceIsClosing;

        private Sentence _sentence;
        private Word _word;

        /// <summary>
        /// Only stores the text; nothing is parsed until ConvertText.
        /// </summary>
        public CandideDialogue(int speed, string rawText)
        {
            DialogueInfo = new DialogueInfo
            {
                Speed = speed
            };
            _text = rawText;
        }

        /// <summary>
        /// dt is spent by the components and written back through ref. A Character always finishes
        /// even when dt is smaller than its cost, so dt can end below zero.
        /// </summary>
        public void Update(ref double dt)
        {
            _dialogueSimulator.Update(ref dt, DialogueInfo);
        }

        public void InvokeFinish()
        {
            InvokeContinue?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Mainly used for button press
        /// </summary>
        public bool Continue()
        {
            // Clears the input wait before forwarding, so a ButtonPressWait finished by the
            // forwarded call no longer reports waiting. The result is true only when the current
            // component reacted, such as a Pause jumping to its end.
            if (IsWaitingForInput)
            {
                IsWaitingForInput = false;
            }

            return _dialogueSimulator.Continue();
        }

        /// <summary>
        /// Counts the lengths of finished components plus the partial count of the one in progress.
        /// Layout commands add 0, except an 'i' command, which adds 1.
        /// </summary>
        public int GetVisibleCharacters()
        {
            return _dialogueSimulator.GetCurrentCharacterIndex();
        }

        public bool IsReady()
        {
            return _dialogueSimulator.IsReady();
        }

        /// <summary>
        /// Handles a '&lt;' at _index by reading only the next character. There is no closing mark,
        /// so "&lt;|" alone is a half-second pause.
        /// </summary>
        private void IdentifyTextCommand()
        {
            // A '<' as the very last character adds nothing.
            if (_text.Length == _index + 1)
            {
                return;
            }

            IDialogueComponent addition;

            switch (_text[_index + 1])
            {
                case '.':
                    addition = new Pause(0.25);
                    break;
                case '|':
                    addition = new Pause(0.5);
                    break;
                case 'b':
                    addition = new ButtonPressWait(this);
                    break;
                case 'c':
                    addition = new InstantContinue(this);
                    break;
                default:
                    // Any other letter after '<' gives a literal '<' component.
                    addition = new Character('<');
                    break;
            }
            // Steps over the command letter in every case, so together with the loop's own
            // increment both characters are consumed.
            _index++;
            _word.Components.Add(addition);
        }

        #region Rich Text Layout Commands

        private void IdentifyRichTextCommand()
        {
            // Returns the index just past the command; size is 1 for an 'i' command and 0
            // otherwise.
            int previousIndex = ProcessRichTextCommand(_index, out int size);
            _word.Components.Add(new SkippedString(_text.Substring(_index, previousIndex - _index), size));
            // Minus one because ConvertText increments _index after this returns.
            _index = previousIndex - 1;
        }

        #endregion

        #region Utility Functions

        /// <summary>
        /// Hands the current sentence to the simulator, starts a fresh one, and clears the closing
        /// state.
        /// </summary>
        private void EndSentence()
        {
            _dialogueSimulator.Components.Add(_sentence);
            _sentence = new Sentence();
            _sentenceIsClosing = false;
        }

        /// <summary>
        /// An empty word is not added, and when addCurrentCharAsWord is true the current character
        /// is dropped as well, so leading or repeated spaces produce no components. Otherwise the
        /// character at _index, i.e. the space or newline that ended the word, becomes the word's
        /// last component.
        /// </summary>
        private void EndWord(bool addCurrentCharAsWord)
        {
            if (_word.IsEmpty()) return;

            if (addCurrentCharAsWord)
            {
                _word.Components.Add(new Character(_text[_index]));
            }

            _sentence.Components.Add(_word);
            _word = new Word();
        }

        #endregion

        /// <summary>
        /// Rebuilds the whole tree from _text on each call, replacing any earlier simulator along
        /// with its playback progress.
        /// </summary>
        public void ConvertText()
        {
            _dialogueSimulator = new DialogueSimulator();

            _index = 0;
            _sentenceIsClosing = false;

            _sentence = new Sentence();
            _word = new Word();

            while (_index < _text.Length)
            {
                var c = _text[_index];

                if (_sentenceIsClosing)
                {
                    // Closes the sentence. The punctuation word ends with this space or newline,
                    // and the half-second Pause goes into the new word, so it plays at the start
                    // of the next sentence. For "Hi. Yo" the result is Sentence["Hi. "] then
                    // Sentence[Pause 0.5, "Yo"].
                    if (c is ' ' or '\n')
                    {
                        EndWord(true);
                        _word.Components.Add(new Pause(0.5));
                        EndSentence();
                    }
                    else if (c == '<')
                    {
                        IdentifyTextCommand();
                    }
                    else if (c == RichTextLayoutCommandIndicator && IsRichTextLayoutCommand(_index))
                    {
                        IdentifyRichTextCommand();
                    }
                    else
                    {
                        // Characters after the punctuation, as in "?!" or "...", stay in the same
                        // word until a space or newline.
                        _word.Components.Add(new Character(c));
                    }
                }
                else
                {
                    // Only a space ends a word here; a newline falls through to the
                    // plain-character case.
                    if (c == ' ')
                    {
                        EndWord(true);

                        // For "Hi, there" the new word starts with a 0.25 s Pause, so the pause
                        // plays after the word holding the comma.
                        if (_index > 0 && _text[_index - 1] == ',') _word.Components.Add(new Pause(0.25));
                    }
                    else if (c is '.' or '!' or '?')
                    {
                        _word.Components.Add(new Character(c));
                        // The sentence is not ended yet; that happens at the next space or
                        // newline.
                        _sentenceIsClosing = true;
                    }
                    else if (c == '<')
                    {
                        IdentifyTextCommand();
                    }
                    else if (c == RichTextLayoutCommandIndicator && IsRichTextLayoutCommand(_index))
                    {
                        IdentifyRichTextCommand();
                    }
                    else
                    {
                        _word.Components.Add(new Character(c));
                    }
                }

                _index++;
            }

            // Adds the trailing word without any extra character. If the last word is empty, a
            // sentence already holding words is still added.
            if (!_word.IsEmpty())
            {
                EndWord(false);
                EndSentence();
            }
            else if (_sentence.Components.Count > 0)
            {
                EndSentence();
            }

            TextWithoutCommands = _dialogueSimulator.GetFinishedTextToDisplay();
        }

        #region Rich Text Layout Commands

        //First: It must contain two characters after the indicator
        //Second: The command character must be the first after the indicator
        //Third: The first command must be known
        //Fourth: If the first command has a parameter, the parameter needs to be present
        private bool IsRichTextLayoutCommand(int i)
        {
            if (!EnableRichTextLayoutCommands) return false;
            // Needs at least two characters after the indicator: with i at index 5, the text must
            // be at least 8 characters long.
            if (i >= _text.Length - 2) return false;
            if (_text[i] != RichTextLayoutCommandIndicator) return false;

            i++;
            char firstCommand = _text[i];
            if (RichTextCommands.IndexOf(firstCommand) == -1) return false;

            // 'e' and 't' take a second letter from a fixed set and have no checked parameter. The
            // 'd' branch below then accepts only "cd", "fd" and "vd".
            if (firstCommand == 'e')
            {
                switch (_text[i + 1])
                {
                    case 'b':
                    case 'd':
                    case 's':
                        i += 2;
                        break;
                    default:
                        return false;
                }
            }
            else if (firstCommand == 't')
            {
                switch (_text[i + 1])
                {
                    case 'd':
                    case 's':
                    case 'u':
                        i += 2;
                        break;
                    default:
                        return false;
                }
            }
            else if (_text[i + 1] == 'd')
            {
                switch (firstCommand)
                {
                    case 'c':
                    case 'f':
                    case 'v':
                        i += 2;
                        break;
                    default:
                        return false;
                }
            }
            else if (firstCommand is 's' or 'v')
            {
                // An 's' or 'v' not followed by 'd' needs an integer parameter right after the
                // letter, as in "/s12", "/v-3" or "/s[...]".
                i++;
                return HasIntegerParam(i);
            }
            else if (_text[i + 1] == '[')
            {
                // The remaining letters, 'c', 'f' and 'i', need a bracketed parameter. "/c[...]"
                // passes, while an unclosed "/c[" or "/c[a[b]" fails.
                int indicatorIndex = i + 2;
                int closeParamIndex;
                bool isClosed = false;

                for (closeParamIndex = indicatorIndex; closeParamIndex < _text.Length; closeParamIndex++)
                {
                    if (_text[closeParamIndex] == ']')
                    {
                        isClosed = true;
                        break;
                    }

                    if (_text[closeParamIndex] == '[') break;
                }

                return isClosed;
            }
            else
            {
                return false;
            }

            // Reached only through the 'e', 't' and 'd' branches.
            return true;
        }

        /// <summary>
        /// Checks without consuming anything: a digit, a '-' directly followed by a digit, or a '['
        /// with a ']' anywhere later. Bracket content is not checked here.
        /// </summary>
        private bool HasIntegerParam(int i)
        {
            if (char.IsDigit(_text[i])) return true;

            if (_text[i] == '-' && i < _text.Length - 1 && char.IsDigit(_text[i + 1])) return true;

            if (_text[i] == '[' && i < _text.Length - 2)
            {
                for (int j = i + 1; j < _text.Length; j++)
                {
                    if (_text[j] == ']') return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Parses the parameter at i and moves i past it: "12x" gives 12 with i on 'x', and "[-3]"
        /// gives -3 with i after ']'. Returns null when neither form starts at i, or when the
        /// captured text does not parse, such as a lone '-' or a number too large for int.
        /// </summary>
        private int? ProcessIntegerParam(ref int i)
        {
            int? numIndex = null;
            int end = 0;

            if (i >= _text.Length) return null;

            if (char.IsDigit(_text[i]) || _text[i] == '-')
            {
                numIndex = i;

                do
                {
                    i++;
                } while (i < _text.Length && char.IsDigit(_text[i]));

                end = i;
            }

            // A bracket directly after the digits takes over from the digit form. The last
            // condition needs at least two characters after '['.
            if (i < _text.Length && _text[i] == '[' && i < _text.Length - 2)
            {
                for (int j = i + 1; j < _text.Length; j++)
                {
                    if (_text[j] == ']')
                    {
                        numIndex = i + 1;
                        end = j;
                        i = j + 1;
                        break;
                    }
                }
            }

            if (numIndex == null) return null;

            return int.TryParse(_text.Substring(numIndex.Value, end - numIndex.Value), out int value) ? value : null;
        }

        /// <summary>
        /// Advances over a command that IsRichTextLayoutCommand accepted, following the same branch
        /// order, and returns the index just past it.
        /// </summary>
        private int ProcessRichTextCommand(int i, out int size)
        {
            size = 0;

            i++;
            char firstCommand = _text[i];

            if (firstCommand == 'e')
            {
                // Skips the command letter and its second letter, then any integer parameter.
                i += 2;
                ProcessIntegerParam(ref i);
            }
            else if (firstCommand == 't')
            {
                i += 2;
            }
            else if (_text[i + 1] == 'd')
            {
                i += 2;
            }
            else if (firstCommand is 's' or 'v')
            {
                i++;
                ProcessIntegerParam(ref i);
            }
            else
            {
                // Bracketed form: scans from just past '[' to the first ']'. For "/f[12]" starting
                // at 0 this returns 6, so the whole command becomes one SkippedString.
                int iClose;
                for (iClose = i + 2; iClose < _text.Length; iClose++)
                {
                    if (_text[iClose] == ']') break;
                }

                // Only 'i' counts as one visible character in GetVisibleCharacters; every other
                // command counts as zero.
                if (firstCommand == 'i')
                {
                    size = 1;
                }
                i = iClose + 1;
            }

            return i;
        }

        #endregion
    }
}

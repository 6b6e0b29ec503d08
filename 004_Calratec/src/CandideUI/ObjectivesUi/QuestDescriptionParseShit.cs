/*
 * Turns a quest description string into a vertical stack of wrapped text labels and images.
 * Setting ContentString clears the old children and parses again. The parser walks the string
 * once, collecting plain characters and flushing them as a label whenever a {command} starts or
 * the string ends. A backslash escapes the next character, so \{ gives a literal brace and \\ a
 * literal backslash.
 */
using Calratec.CandideUI.Components;
using static DorleZa.Shared.Content;
using DorleZa.Shared.Helpers;
using System.Text;
using DorleZa.Shared.Graphics;
using Calratec.CandideUI.Containers;

namespace Calratec.CandideUI.ObjectivesUi;

public class QuestDescriptionParseShit : CandideVerticalStackPanel
{
    private string _contentString = "";

    public string ContentString
    {
        get => _contentString;
        set
        {
            _contentString = value;
            ClearChildren();

            ParseString(_contentString);
        }
    }

    private void ParseString(string str)
    {
        // Empty or whitespace-only text leaves the panel with no children.
        if (string.IsNullOrWhiteSpace(str))
        {
            return;
        }

        var stringToBeAdded = new StringBuilder();

        // Index of the last escaping backslash; the character right after it is taken literally,
        // and the backslash itself is dropped.
        int? lastSlashIndex = null;

        int i = 0;

        void FlushStringToBeAdded()
        {
            if (stringToBeAdded.Length == 0)
            {
                return;
            }

            AddChild(new CandideTextLabel() { Text = stringToBeAdded.ToString(), Wrap = true });

            stringToBeAdded.Clear();
        }

        // Entered with i on the opening brace; it scans forward to the next closing brace and
        // gathers the text between them as the command.
        void IdentifyCommand()
        {
            //"{i:media/icons/new_icons/items/achievement.png}"

            int begin = i;
            int end = -1;
            string commandString = "";

            int j = 1;
            // Look for the end of the command
            for (; i + j < str.Length; j++)
            {
                var c = str[i + j];
                if (c == '}')
                {
                    end = i + j;
                    break;
                }
                commandString += c;
            }

            // With no closing brace, the brace and the rest of the string become plain text, and i
            // is set so the loop's i++ lands on the end of the string.
            if (end == -1)
            {
                stringToBeAdded.Append(str[begin] + commandString);
                FlushStringToBeAdded();
                i += j - 1;
                return;
            }

            FlushStringToBeAdded();

            // Moves i to the closing brace, and the loop's i++ then moves past it. For "{i:x}" at
            // i=0, j=4 sets i to 4.
            i += j;

            // Arguments are split on every colon, so a path containing one changes the count.
            // i:path uses the sheet's default framing, and i:path:width:height:frame loads it with
            // that sprite size and shows that frame.
            var args = commandString.Split(':');

            if (args.Length == 0)
            {
                WarningHelper.Warning("Error parsing quest description: Command args length was 0");
                return;
            }

            switch (args[0])
            {
                case "i":
                    if (args.Length == 5)
                    {
                        if (!int.TryParse(args[2], out int spriteWidth) || !int.TryParse(args[3], out int spriteHeight) ||
                                !int.TryParse(args[4], out int frame))
                        {
                            WarningHelper.Warning("Error parsing quest description: Image argument 2 and 3 should be sprite width and height. Argument 4 should be frame");
                            break;
                        }
                        SpriteSheet spriteSheet = Content.SpriteSheet(args[1], spriteWidth, spriteHeight);

                        AddChild(new CandideImage()
                        {
                            SpriteSheet = spriteSheet,
                            Frame = frame,
                            HorizontalAlignment = HorizontalAlignment.Center,
                        });
                    }
                    else if (args.Length == 2)
                    {
                        SpriteSheet spriteSheet = Content.SpriteSheet(args[1]);

                        AddChild(new CandideImage()
                        {
                            SpriteSheet = spriteSheet,
                            HorizontalAlignment = HorizontalAlignment.Center,
                        });
                    }
                    else
                    {
                        WarningHelper.Warning("Error parsing quest description: Image command takes 4 or 1 argument(s)");
                    }
                    break;
                default:
                    WarningHelper.Warning("Error parsing quest description: Unknown command " + args[0]);
                    break;
            }
        }

        while (i < str.Length)
        {
            char c = str[i];

            // The final character is always appended as text, even a brace or backslash, since no
            // command or escaped character could follow it.
            if (i + 1 >= str.Length)
            {
                stringToBeAdded.Append(c);
                break;
            }

            if (c == '\\' && lastSlashIndex != i - 1)
            {
                lastSlashIndex = i;
            }
            else if (c == '{' && lastSlashIndex != i - 1)
            {
                IdentifyCommand();
            }
            else
            {
                stringToBeAdded.Append(c);
            }

            i++;
        }

        FlushStringToBeAdded();
    }
}

/*
 * Shows a localized dialogue line in a text label whose text is revealed over time. PresentLine
 * builds a CandideDialogue from the line's text and sets the label text with commands removed.
 * Each Update then advances that dialogue by the elapsed seconds and sets MaxChars to its visible
 * character count. Empty clears both the line and the text.
 */
using Calratec.CandideUI.Components;
using Calratec.Scripts;
using Microsoft.Xna.Framework;
using Shared.Helpers;

namespace Calratec.Dialogue;

public class CandideDialoguePresenter : CandideTextLabel
{
    private LocalizedLine _line;
    private CandideDialogue _dialogue;

    public int Speed = 20;
    public string SoundEvent = "event:/interface/navigate";
    
    public CandideDialoguePresenter()
    {
          
    }

    public void Empty()
    {
        _line = null;
        _dialogue = null;
        Text = string.Empty;
    }
    
    public void PresentLine(LocalizedLine dialogueLine)
    {
        _line = dialogueLine;

        _dialogue = new CandideDialogue(60, _line.TextWithoutCharacterName.Text);
        _dialogue.ConvertText();

        // Commands are stripped from the label text, so MaxChars is applied to the command-free
        // string.
        Text = _dialogue.TextWithoutCommands;
    }
    
    public override void Update(GameTime gameTime)
    {
        if (_dialogue != null)
        {
            var deltaTime = gameTime.ElapsedGameTime.TotalSeconds;
            _dialogue.Update(ref deltaTime);
            MaxChars = _dialogue.GetVisibleCharacters();
        }
        
        base.Update(gameTime);
    }
}

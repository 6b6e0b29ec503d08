/*
 * Question-mark button that uses frame 1 of its sprite sheet while hovered and frame 0 otherwise.
 * A click plays the tutorial-open sound event and queues the given tutorial as an input-blocking
 * question display through NewTutorialManager.
 */
using Calratec.CandideUI.Tutorial;
using Calratec.CandideUI.Windows;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Components.Buttons;

public class TutorialQuestionButton : WindowButtonBase
{
    public static readonly SpriteSheet ButtonQuestionSheet = Content.SpriteSheet("media/interface/button_question", 7, 7);
    private const int tileSize = 5;
    private const int exitButtonSize = 7;

    public CandideImage Image = new CandideImage(){SpriteSheet = ButtonQuestionSheet, Frame = 0};

    public TutorialQuestionButton(Tutorials tutorial)
    {
        OnClickedSoundEvent = "event:/interface/ui_tutorial_open";
        Image.MouseEntered += (sender, args) => Image.Frame = 1;
        Image.MouseLeft += (sender, args) => Image.Frame = 0;
        Image.Clicked += (_, _) => NewTutorialManager.AddTutorial(new TutorialDisplayData() { Tutorial = tutorial, TutorialWindowBlockInput = true, IsQuestion = true});
        SetChild(Image);
    }
}

/*
 * Shows one tutorial's UI elements in a stretching vertical scroll view. SetTutorial replaces the
 * content, marks that tutorial finished and raises an on-tutorial-journed-opened event, so opening
 * a tutorial in the journal also completes it.
 */
using DorleZa.Shared.Helpers;
using FontStashSharp.RichText;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Components;
using Calratec.CandideUI.Tutorial;
using Calratec.CandideUI;

namespace Calratec.CalratecUI.Tutorial;

public class TutorialJournalView : CandidePanel
{
    private readonly CandideVerticalStackPanel _stackPanel;

    public TutorialJournalView()
    {
        HorizontalAlignment = HorizontalAlignment.Stretch;

        _stackPanel = new CandideVerticalStackPanel
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            DefaultColumnProportion = Proportion.Fill,
        };

        var scrollView = new CandideVerticalScrollViewer { HorizontalAlignment = HorizontalAlignment.Stretch };
        scrollView.SetChild(_stackPanel);

        AddChild(scrollView, false);
    }

    /// <summary>
    /// Clears the old content first, then looks up the definition. It finishes the tutorial and
    /// sends the event before adding the definition's own UiElements instances to the stack panel.
    /// </summary>
    public void SetTutorial(Tutorials tutorial)
    {
        _stackPanel.ClearChildren();

        var tutorialData = TutorialsDefinitions.GetTutorial(tutorial);

        NewTutorialManager.FinishTutorial(tutorial);
        
        Globals.Game.ClientEventBusManager.SendEvent("on-tutorial-journed-opened", tutorial, true);
        
        foreach (var uiElement in tutorialData.UiElements)
        {
            _stackPanel.AddChild(uiElement);
        }
    }
}

/*
 * Pairs a list of UI elements with an update callback that takes a float.
 */
namespace Calratec.CandideUI.Tutorial;

public struct TutorialData
{
    public List<CandideUiElement> UiElements;
    public Action<float> Update;
}

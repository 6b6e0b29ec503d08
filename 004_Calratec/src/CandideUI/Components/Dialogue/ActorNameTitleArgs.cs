/*
 * Carries a name string and a title string together as one value.
 */
namespace Calratec.CandideUI.Components.Dialogue;

public struct ActorNameTitleArgs
{
    public string Name;
    public string Title;
}

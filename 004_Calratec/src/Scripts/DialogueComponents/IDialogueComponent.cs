/*
 * Dialogue text component: Update takes dt by reference, while the others report readiness,
 * character index, finished text and length.
 */
namespace Calratec.Scripts.DialogueComponents;

internal interface IDialogueComponent
{
    void Update(ref double dt, DialogueInfo info);

    bool IsReady();
    int GetCurrentCharacterIndex();
    string GetFinishedTextToDisplay();
    int GetLength();

    bool Continue();
}

/*
 * Holds one dialogue choice: its text ID, numeric option ID, localized line and availability flag.
 */
using Yarn;

namespace Calratec.Dialogue;

public class DialogueOption
{
    public string TextID { get; set; }
    public int DialogueOptionID { get; set; }
    public LocalizedLine Line { get; set; }
    public bool IsAvailable { get; set; }
    
}

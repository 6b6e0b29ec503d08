/*
 * A skin part with an id, a name, an optional name key and its slices keyed by name.
 */
using Shared.Text;
using System.Collections.Generic;

namespace Calratec.GameModels.Managers;

public class PlayerSkinPart
{
    public int Id;
    public string Name;
    public StringId? NameKey;
    public Dictionary<string, PlayerSkinSlice> Slices = [];
}

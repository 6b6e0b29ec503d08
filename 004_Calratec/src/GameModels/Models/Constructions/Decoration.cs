using ObteRa.Models.Decorations;

namespace Calratec.GameModels.Models.Constructions;

/// <summary>
/// A placed decoration as the client knows it.
/// </summary>
public class Decoration
{
    public DecorationInstanceModel Model;

    public Decoration(DecorationInstanceModel model)
    {
        Model = model;
    }
}

using Calratec.GameModels.Models.Constructions;
using Shared.Models.Construction;

namespace Calratec.PlayerMode.Construction;

public struct SelectedConstructionDisplayData
{
    public ConstructionType ConstructionType;
    public Building Building;
    public Decoration Decoration;
    public ConstructionModel ConstructionModel;
    public ConstructionModel AvailableUpgrade;
    /// <summary>
    /// A possible upgrade, if not present in a model.
    /// </summary>
    public ConstructionModel PossibleUpgrade;
}

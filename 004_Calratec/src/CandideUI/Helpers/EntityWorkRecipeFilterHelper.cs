/*
 * Filters work recipes by the entity they spawn. EntityWorkRecipeFilter accepts only doodad-spawn
 * recipes, resolves the crafted id to entity base data and runs the supplied predicate on it. The
 * helper exposes one preset, which matches entities whose component mask includes
 * WorkOrderProducer.
 */
using System;
using Shared.Data.DataModels;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Text;
using Calratec.CalratecUI.Helpers;

namespace Calratec.CandideUI.Helpers;

public static class EntityWorkRecipeFilterHelper
{
    public static readonly EntityWorkRecipeFilter ResourceProductionFilter =
        new EntityWorkRecipeFilter(wrapper => wrapper.Mask.HasFlags(Component.WorkOrderProducer))
        {
            Name = (StringId)"Production",
            IconId = "cog"
        };
}

public class EntityWorkRecipeFilter : WorkRecipeFilter
{
    private readonly Func<EntityWrapper, bool> _filterFunc;

    public EntityWorkRecipeFilter(Func<EntityWrapper, bool> filterFunc)
    {
        _filterFunc = filterFunc;
    }

    public override bool SatisfiesFilter(WorkRecipeModel workRecipe)
    {
        if (workRecipe.Output.Type != WorkOrderType.DoodadSpawn)
            return false;
        // Guid.Parse throws a FormatException for a CraftedId that is not a GUID; a valid but
        // unknown id simply fails the filter.
        if (!Calratec.Database.Doodad.DoodadDatabaseManager.TryGetEntityBaseData(Guid.Parse(workRecipe.Output.CraftedId), out var entityBaseData))
            return false;
        return SatisfiesFilter(entityBaseData);
    }
    
    public bool SatisfiesFilter(EntityWrapper entityBaseData) => _filterFunc(entityBaseData);
}

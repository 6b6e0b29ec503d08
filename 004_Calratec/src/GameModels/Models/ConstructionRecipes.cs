/*
 * Collects construction models by id, resolving each one through
 * ConstructionDataBase.GetConstructionOrMissing when it is added. Duplicate ids are kept.
 */
using System.Collections.Generic;
using Shared.Data;
using Shared.Models.Construction;

namespace Calratec.GameModels.Models;

public class ConstructionRecipes
{
    public List<ConstructionModel> Constructions = [];

    public void Add(string constructionId) => Constructions.Add(ConstructionDataBase.GetConstructionOrMissing(constructionId));
}

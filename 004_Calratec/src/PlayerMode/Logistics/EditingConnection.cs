/*
 * A connection being edited: source building and an optional ExisitingGuid, internal only.
 */
using Calratec.GameModels.Models.Constructions;
using System;

namespace Calratec.PlayerMode.Logistics;

internal struct EditingConnection
{
    public Building SourceBuilding;
    public Guid? ExisitingGuid;
}

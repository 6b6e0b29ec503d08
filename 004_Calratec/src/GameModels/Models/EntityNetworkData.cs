/*
 * Pairs an owner id with the time of the last update.
 */
using System;
using Microsoft.Xna.Framework;

namespace Calratec.GameModels.Models;

public class EntityNetworkData
{
    public int OwnerId;
    public TimeSpan LastUpdate;
}

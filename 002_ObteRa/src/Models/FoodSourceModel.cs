/*
 * Describes a food source as a world position with a radius, linked by id to a building and an
 * inventory.
 */
using Microsoft.Xna.Framework;
using System;

namespace ObteRa.Models;

public class FoodSourceModel
{
    public Guid Id;
    public Guid BuildingId;
    public Guid InventoryId;
    public Vector2 WorldPosition;
    public float Radius;
}

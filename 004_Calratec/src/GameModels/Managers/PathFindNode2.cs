/*
 * A path search node: position, distance, heuristic, and the previous node stored by position
 * rather than by reference.
 */
using Microsoft.Xna.Framework;

namespace Calratec.GameModels.Managers;

public struct PathFindNode2
{
    public Vector2 Pos;
    public float Distance;
    public float Heuristic;
    public Vector2 Previous;
}

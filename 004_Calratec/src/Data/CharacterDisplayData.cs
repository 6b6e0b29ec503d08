/*
 * An id, required display fragments, SpacTags to hide and an optional colour for one character.
 */
using Microsoft.Xna.Framework;

namespace Calratec.Data;

public struct CharacterDisplayData
{
    public string Id;
    public required CharacterDisplayFragment[] Fragments;
    public int[] SpacTagsToHide;
    public Vector3? Color;
}

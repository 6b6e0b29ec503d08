/*
 * Pairs a PlayerSkinSlice with a colour and its palette picks, each a palette name with a row
 * number.
 */
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;

namespace Calratec.GameModels.Managers;

public struct AppliedPlayerSkinSlice
{
    public PlayerSkinSlice BaseSlice;
    public Vector3 Color;
    public (string palette, int row)[] Palettes;
}

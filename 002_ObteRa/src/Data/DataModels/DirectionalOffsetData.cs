/*
 * Named list of 3D offsets, looked up by id through DirectionalOffsetsDataBase.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.Data.DataModels;

public class DirectionalOffsetData
{
    public required string Id;
    public required Vector3[] Offsets;
}

/*
 * String keys for resources, each resource: followed by a lowercase name.
 */
namespace Shared;

public static class ResourceIds
{
    public const string Lumber = "resource:lumber";
    public const string Stone = "resource:stone";
    public const string Marble = "resource:marble";
    public const string Clay = "resource:clay";
    /// <summary>
    /// Brick and Concrete sit beside raw materials such as Clay and Sand; the table lists keys only
    /// and says nothing about which is made from which.
    /// </summary>
    public const string Brick = "resource:brick";
    public const string Ash = "resource:ash";
    public const string Sand = "resource:sand";
    public const string Concrete = "resource:concrete";
    public const string Water = "resource:water";
    /// <summary>
    /// Bucket is keyed as a resource, like Water.
    /// </summary>
    public const string Bucket = "resource:bucket";
    public const string Tin = "resource:tin";
    public const string Copper = "resource:copper";
    public const string Iron = "resource:iron";
    public const string Gold = "resource:gold";
    public const string Silver = "resource:silver";
    public const string Flint = "resource:flint";
}

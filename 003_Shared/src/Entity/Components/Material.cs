namespace Shared.Entity.Components;

/// <summary>
/// Surface material of an entity; the order sets the underlying int values.
/// </summary>
public enum Material
{
    Undefined,
    Armor,
    Metal,
    Wood,
    ThickWood,
    Grass,
    Flesh,
    Stone, // Also serves as leather
    Bone,
    Ethereal, // Pyzifax
    ControllerHandled,
    // The same materials under the names that the client uses.
    None = Undefined,
    MetalArmour = Armor,
    MetalShield = Metal,
    Wooden = Wood,
    WoodThin = Wood,
    WoodThick = ThickWood,
    Shrubbery = Grass,
    FleshBone = Flesh,
    LooseBone = Bone,
    IntangibleInteractable = Ethereal,
    // Materials that only the client tells apart.
    Glass = 11,
    Clayish = 12,
    UndergroundStone = 13,
    SandStone = 14,
    Leafy = 15,
    Cloth = 16,
    // The same values under the names that the client uses.
    Unknown = Undefined,
    MetalArmor = Armor,
    MetalUnarmored = Metal,
    Bush = Grass,
    FleshyCorpse = Flesh,
    Rock = Stone,
    BoneArmor = Bone,
    // Kinds that only the client tells apart.
    Crate = 17,
    CreatureSkin = 18
}

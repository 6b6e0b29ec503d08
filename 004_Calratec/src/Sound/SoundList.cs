namespace Calratec.Sound;

/// <summary>
/// Sound events named after their path in the sound project: Items_chests_chest_open is
/// event:/items/chests/chest_open.
/// </summary>
public static class SoundList
{
    public const string Effects_drum_hit = "event:/effects/drum_hit";
    public const string Effects_lute_hit = "event:/effects/lute_hit";
    public const string Interface_open_table = "event:/interface/open_table";
    public const string Items_chests_chest_open = "event:/items/chests/chest_open";
    public const string Items_chests_chest_special_open = "event:/items/chests/chest_special_open";
}

/// <summary>
/// The sound events of the older creature controllers, under their older names.
/// </summary>
public static class FmodFmodSounds
{
    public const string WolfRun = "event:/creature/wolf/wolf_run";
    public const string WolfHowl = "event:/creature/wolf/wolf_howl";
    public const string WolfHurt = "event:/creature/wolf/wolf_hurt";
    public const string WolfDie = "event:/creature/wolf/wolf_die";
    public const string Generic_Beast_Aggro = "event:/creature/generic beast/beast_aggro";
    public const string Generic_Beast_Attack = "event:/creature/generic beast/beast_attack";
    public const string Generic_Beast_Hurt = "event:/creature/generic beast/beast_hurt";
    public const string Beast_Bite_Medium = "event:/creature/generic beast/beast_bite_medium";
    public const string Critter_Squeek = "event:/creature/critters/critter_squeek";
    public const string GoreSmall = "event:/hits/destruction/gore_small";
}

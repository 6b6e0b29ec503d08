using ObteRa.Data.DataModels;
using ObteRa.Database;

namespace ObteRa.Data.SharedDataSetups;

/// <summary>
/// The directional offsets (where a creature's hand or mouth is for each way it faces): one for
/// each id that the creatures and their effects ask for, at the creature's own position whichever
/// way it faces. The server's setup sets them up, and a debug button again in place.
/// </summary>
public static class ServerDataSetup_DirectionalOffsets
{
    public static void UpdateDirectionalOffsets()
    {
        string[] ids = ["big_scorpion_poison_charge_up", "boar_stun_vfx", "goat_stun_vfx", "laser_statue_mouth", "magus_normal_attack_charge_particles",
            "magus_normal_attack_projectile", "magus_special_attack_charge_particles_left_hand", "magus_special_attack_charge_particles_right_hand",
            "potman_carrying_offset", "skeleton_warrior_windup", "snake_bite_vfx", "vulture_and_phoenix_stun_vfx"];
        DirectionalOffsetsDataBase.AddData(ids.Select(id => new DirectionalOffsetData { Id = id, Offsets = [Vector3.Zero] }).ToList());
    }
}

namespace Calratec.Entities;

public static class EnemyAnimationEntities
{
    /// <summary>
    /// The animations the magi's servers tell their clients to play, numbered as they number
    /// them (ServerMagusMarsController.Anim).
    /// </summary>
    public enum EntityAnimState
    {
        Idle = 0,
        Hit = 4,
        Die = 7,
    }
}

namespace Calratec.Entities.Controllers;

/// <summary>
/// Values the client's creature controllers share with the server's.
/// </summary>
public static class EntityConstants
{
    /// <summary>
    /// The effect the server's wolf sends when it bites.
    /// </summary>
    public const byte VfxBite = 0;

    /// <summary>
    /// Keys of the parameters creatures are placed with.
    /// </summary>
    public static class Parameters
    {
        public const string PaletteRow = "palette_row";
        public const string IsLavaLizard = "is_lava_lizard";
    }

    /// <summary>
    /// The old wolf's states as its server controller sets them (ServerOldWolfController.States).
    /// </summary>
    public static class EntityState
    {
        public const int Patrol = 0;
        public const int Howl = 1;
        public const int StartWolfAttack = 4;
        public const int Aggro = 6;
        public const int StartBiteAttack = 8;
    }
}

namespace ObteRa.MessageModels.Crops
{
    public struct RemoveCropMessage
    {
        /// <summary>
        /// RemoveType carries one of these byte constants; keep their values stable.
        /// </summary>
        public const byte UnknownRemoval = 0;

        public const byte HarvestedByPlayer = 1;
        public const byte ClearedByPlayer = 2;

        // The same values as the client reads them (a crop is cleared when a construction is built over it).
        public enum RemoveTypes : byte { UnknownRemoval, PlayerHarvested, ConstructionBeingBuilt }

        public required Point TilePosition;
        public required byte RemoveType;
    }
}

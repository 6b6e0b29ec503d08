namespace ObteRa.SyncStrategies
{
    public enum SyncStrategyType : byte
    {
        /// <summary>
        /// NoSynching sends nothing; the skip modes leave out one receiver by joined player or net
        /// peer id.
        /// </summary>
        NoSynching,
        SkipJoinedPlayerId,
        SkipNetPeerId,

        /// <summary>
        /// For use only on InitializeInteres which is done once when entering world. and once when exiting which clears memory.
        /// </summary>
        Everyone,
    }
}

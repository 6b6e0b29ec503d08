/*
 * Byte ids for raid messages: none, approaching, arrived, beaten and failed, numbered zero to
 * four.
 */
namespace ObteRa.ServerServices
{
    public static class RaidMessageIds
    {
        public const byte None = 0;
        public const byte Approaching = 1;
        public const byte Arrived = 2;
        public const byte Beaten = 3;
        public const byte Failed = 4;
    }
}

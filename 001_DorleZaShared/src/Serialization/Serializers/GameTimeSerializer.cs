/*
 * Stores a GameTime as total ticks, elapsed ticks and the running-slowly flag, in that order, and
 * Read rebuilds it with the matching three-argument constructor.
 */
using DorleZa.Shared.Storage;
using Microsoft.Xna.Framework;
using System;

namespace DorleZa.Shared.Serialization.Serializers
{
    public class GameTimeSerializer : ITypeSerializer
    {
        public byte TypeCode => 70;
        public Type Type => typeof(GameTime);

        public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
        {
            var t = (GameTime)value;
            writer.Write(t.TotalGameTime.Ticks);
            writer.Write(t.ElapsedGameTime.Ticks);
            writer.Write(t.IsRunningSlowly);
        }

        public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
        {
            // The reads must follow Write's order exactly, two longs and then the bool; swapping
            // the longs would turn total time into elapsed time.
            var total = deserializer.Reader.ReadInt64();
            var elapsed = deserializer.Reader.ReadInt64();
            var running = deserializer.Reader.ReadBoolean();

            return new GameTime(new TimeSpan(total), new TimeSpan(elapsed), running);
        }
    }
}

/*
 * Sends spell casts and cast removals, and forwards server spell events to SpellManager. A removal
 * names the cast id, the projectile part index and a position. Incoming casts must carry
 * CastSpellArgs. Player and entity removals are passed to separate manager methods.
 */
using Calratec.GameModels.Managers;
using Calratec.Multiplayer.Network;
using ObteRa.EventBus;
using ObteRa.MessageModels.Spell;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Models;

namespace Calratec.GameModels.Services
{
    public static class SpellService
    {
        public static void SendCastPlayerSpell(PlayerCastSpellMessage msg)
        {
            NetworkManager.SendMessage("spells-cast-spell", msg);
        }

        /// <summary>
        /// projectilePartIndex is carried in the message's Part field, alongside the cast id and
        /// position.
        /// </summary>
        public static void SendRemoveCastSpell(ushort castId, short projectilePartIndex, Vector2 position)
        {
            NetworkManager.SendMessage("remove-spell-cast", new RemoveCastSpellMessage
            {
                CastId = castId,
                Position = position,
                Part = projectilePartIndex
            });
        }

        [EventBus("spells-on-spell-cast")]
        public static void OnReceive_OnSpellCast(OnSpellCastMessage msg)
        {
            // A cast without arguments throws here, before SpellManager is reached.
            if (msg.CastSpellArgs == null)
            {
                throw new Exception("CastSpellArgs was null in OnSpellCast");
            }

            SpellManager.SyncOnSpellCast(msg);
        }

        [EventBus("remove-spell-cast-player")]
        private static void OnReceive_RemoveCastPlayerSpell(RemoveCastPlayerSpellMessage msg)
        {
            SpellManager.SyncRemoveCastPlayerSpell(msg);
        }

        [EventBus("remove-spell-cast-entity")]
        private static void OnReceive_RemoveCastEntitySpell(RemoveCastEntitySpellMessage msg)
        {
            SpellManager.SyncRemoveCastEntitySpell(msg);
        }
    }
}

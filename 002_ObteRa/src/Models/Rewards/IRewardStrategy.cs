using ObteRa.MessageModels;
using ObteRa.ServerManagers;
using System.Text;

namespace ObteRa.Models.Rewards
{
    public interface IRewardStrategy
    {
        /// <summary>
        /// Separator joins several reward texts into one line.
        /// </summary>
        public const string Separator = ", ";

        /// <summary>
        /// With a null playerCharacterId no player is named; sendToNetwork false skips telling
        /// clients.
        /// </summary>
        void ApplyReward(
            Guid? playerCharacterId = null,
            bool sendToNetwork = true);

        /// <summary>
        /// Appends to the given builder instead of returning a string.
        /// </summary>
        void GetTextDescription(StringBuilder sb);

        /// <summary>
        /// returns the name of the reward e.g. Item name etc.
        /// </summary>
        void GetName(StringBuilder sb);
    }
}

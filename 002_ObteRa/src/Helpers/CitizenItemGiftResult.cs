/*
 * Holds what one item gift to a citizen produced: loyalty gained, a result code, new hunger, a new
 * buff id and an optional job level-up.
 */
using ObteRa.Database;
using ObteRa.Entities;
using ObteRa.MessageModels.Citizens;
using ObteRa.Models.Citizen;
using ObteRa.ServerManagers;
using ObteRa.SimulationModels;
using Shared.Models.Citizens;
using Shared.Models.Items;

namespace ObteRa.Helpers
{
    public struct CitizenItemGiftResult
    {
        public float LoyaltyGain;
        public CitizenGiftResult Result;
        public float NewHunger;
        public string NewCitizenBuff;
        /// <summary>
        /// Nullable, so it holds a job id and level pair or nothing.
        /// </summary>
        public (string id, int level)? JobLevelUp;
    }
}

/*
 * Arguments for a citizen: base id, name, personality and background are required, while entity
 * guid, home building, hunger, meal timer and id may be left out.
 */
using Shared.Models;
using Shared.Text;

namespace ObteRa.Models.Citizen
{
    public struct CitizenArgs
    {
        public required string CitizenBaseId;

        public Guid BaseEntityGuid;
        public Guid? HomeBuildingId;

        public required StringId Name;
        public float CurrentHunger;
        public float TimeSinceLastMeal;
        public Guid Id;
        public required string CitizenPersonality;
        public required string CitizenBackground;

    }
}

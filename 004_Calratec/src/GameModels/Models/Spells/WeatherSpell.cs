/*
 * Client side of a weather-summoning spell. It can be cast only with a weather id known to
 * ClientWeatherDatabase and only in an overworld. Its tooltip names the weather and its duration,
 * and Cast has no client effect.
 */
using Calratec.Combat;
using System.Text;
using Calratec.Database;
using ObteRa.Models.Worlds;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Combat.Spells;
using Shared.Helpers;
using Shared.Text;

namespace Calratec.GameModels.Models.Spells
{
    public class WeatherSpell : AbstractSpell
    {
        public override CanCastSpellResult CanCast(SpellCastingContext context)
        {
            // The checks run in order. Wrong args or an unknown weather id give
            // NotCastRequirementsMet, and any world type other than Overworld gives Error.
            if (context.SpellTypeArgs is not WeatherSpellArgs args)
            {
                return CanCastSpellResult.NotCastRequirementsMet;
            }

            if (!ClientWeatherDatabase.Data.ContainsKey(args.WeatherId))
            {
                return CanCastSpellResult.NotCastRequirementsMet;
            }

            if (GameState.CurrentWorld.Type != WorldModel.WorldType.Overworld)
            {
                return CanCastSpellResult.Error;
            }

            return CanCastSpellResult.Success;
        }

        protected override void Cast(ClientProjectileSystem projectileSystem, SpellCastingContext context, CastSpellArgs castSpellArgs)
        {
        }

        public override void GetToolTipText(StringBuilder sb, object? spellArgs)
        {
            if (spellArgs is not WeatherSpellArgs args)
            {
                return;
            }

            // An unknown weather id, or weather with no name, adds no tooltip text.
            if (!ClientWeatherDatabase.Data.TryGetValue(args.WeatherId, out var weatherData))
            {
                return;
            }

            if (weatherData.Name == null)
            {
                return;
            }

            // The duration is passed to TimeTextHelper as seconds.
            sb.Append(StringDefinitions.GetFormatString("Spell_SummonWeather", weatherData.Name.Value.GetTranslation(), TimeTextHelper.SecondsToDescriptionText(args.Duration)));
        }
    }
}

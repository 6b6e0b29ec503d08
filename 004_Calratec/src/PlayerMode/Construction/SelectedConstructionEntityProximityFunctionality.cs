/*
 * Previews a construction that counts nearby entities. DrawInWorldUi draws the radius around
 * middleWorldPos and circles each entity inside it whose base guid is listed in the
 * EntityProximityFunctionality. It then stores how many there were. The instance tooltip reports
 * that stored count, so it reflects the last draw and is zero before the first. The static
 * GetCount and GetTooltipString do the same counting and formatting without drawing, for callers
 * that only have a position.
 */
using Microsoft.Xna.Framework.Graphics;
using Calratec.Database;
using Calratec.Graphics;
using Calratec.GameModels;
using DorleZa.Shared.Graphics;
using System.Linq;
using System.Text;
using Shared.Entity;
using Shared.Models.Buildings;
using Shared.Text;

namespace Calratec.PlayerMode.Construction
{
    public class SelectedConstructionEntityProximityFunctionality : ISelectedConstructionProximityFunctionality
    {
        private readonly EntityProximityFunctionality _entityProximityFunctionality;
        /// <summary>
        /// Rewritten by each DrawInWorldUi call and read by GetTooltipString.
        /// </summary>
        private int _count;

        public SelectedConstructionEntityProximityFunctionality(EntityProximityFunctionality entityProximityFunctionality)
        {
            _entityProximityFunctionality = entityProximityFunctionality;
        }

        public bool IsValid(
            int tileWidth, int tileHeight, Microsoft.Xna.Framework.Vector2 selectedConstructionLocation,
            Microsoft.Xna.Framework.Vector2 middleWorldPos)
        {
            return true;
        }

        public void DrawInWorldUi(
            SpriteBatch batch, int tileWidth, int tileHeight, Microsoft.Xna.Framework.Vector2 selectedConstructionLocation,
            Microsoft.Xna.Framework.Vector2 middleWorldPos)
        {
            batch.DrawCircle(middleWorldPos, _entityProximityFunctionality.Radius, 60,
                Microsoft.Xna.Framework.Color.Beige, 1f);
            batch.DrawCircle(middleWorldPos, _entityProximityFunctionality.Radius + 1, 60,
                Microsoft.Xna.Framework.Color.DarkOrange, 1f);

            var entitiesClose = GameState.EntitySystem.GetEntitiesInCircleArea(middleWorldPos,
                _entityProximityFunctionality.Radius);
            // Reset before counting so the value covers only this frame's entities.
            _count = 0;
            foreach (var entity in entitiesClose)
            {
                // Entities of other base types inside the circle are ignored.
                if (!_entityProximityFunctionality.EntityBaseGuids.Contains(entity.BaseGuid))
                {
                    continue;
                }

                _count++;
                batch.DrawCircle(entity.Position2, 8f, 16, StyleHelper.ColorItemGreen, 1f);
            }
        }

        public void GetTooltipString(StringBuilder sb)
        {
            GetTooltipString(
                sb,
                _entityProximityFunctionality, _count);
        }

        public static int GetCount(
            EntityProximityFunctionality entityProximityFunctionality, Microsoft.Xna.Framework.Vector2 middleWorldPos)
        {
            var entitiesClose = GameState.EntitySystem.GetEntitiesInCircleArea(middleWorldPos,
                entityProximityFunctionality.Radius);
            var count = 0;
            foreach (var entity in entitiesClose)
            {
                if (!entityProximityFunctionality.EntityBaseGuids.Contains(entity.BaseGuid))
                {
                    continue;
                }

                count++;
            }

            return count;
        }

        public static void GetTooltipString(StringBuilder sb, EntityProximityFunctionality entityProximityFunctionality,
            int count)
        {
            // Without a format string, no count line is written.
            if (string.IsNullOrEmpty(entityProximityFunctionality.CountFormatString))
            {
                return;
            }

            // The count is inserted as text into the localized format string.
            sb.Append(StringDefinitions.GetFormatString(entityProximityFunctionality.CountFormatString,
                count.ToString()));
        }
    }
}

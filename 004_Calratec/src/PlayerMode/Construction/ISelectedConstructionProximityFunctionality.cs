/*
 * A proximity rule: IsValid tests tile size and two positions, DrawInWorldUi draws from the same
 * inputs, and GetTooltipString writes into a caller's StringBuilder.
 */
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.PlayerMode.Construction;

public interface ISelectedConstructionProximityFunctionality
{
    bool IsValid(int tileWidth, int tileHeight, Vector2 selectedConstructionLocation, Vector2 middleWorldPos);
    void DrawInWorldUi(SpriteBatch batch, int tileWidth, int tileHeight, Vector2 selectedConstructionLocation,
        Vector2 middleWorldPos);
    void GetTooltipString(StringBuilder sb);
}

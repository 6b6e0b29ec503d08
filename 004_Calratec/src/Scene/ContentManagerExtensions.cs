using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.Scene;

/// <summary>
/// Inside a scene, Content names the scene's ContentManager, which hides the shared Content
/// loader; this lets scenes load a texture through it as the rest of the game does.
/// </summary>
public static class ContentManagerExtensions
{
    public static Texture2D Texture(this ContentManager content, string path)
    {
        return DorleZa.Shared.Content.Texture(path);
    }
}

using Microsoft.Xna.Framework.Graphics;

namespace Calratec;

/// <summary>
/// Stand-in for members that MonoGame's Windows DirectX build has and the DesktopGL build that
/// this program runs on lacks. An OpenGL device has no Direct3D device handle, and the GL adapter
/// reports no PCI vendor id or revision, so these read null and 0.
/// </summary>
public static class DirectXGraphicsExtensions
{
    extension(GraphicsDevice device)
    {
        public object? Handle => null;
    }

    extension(GraphicsAdapter adapter)
    {
        public int VendorId => 0;
        public int Revision => 0;
    }
}

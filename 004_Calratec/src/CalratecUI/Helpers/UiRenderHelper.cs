/*
 * Gives the UI render target size as the back buffer size divided by the interface output scale,
 * truncated to an int; for example, a width of 1920 at scale 2 gives 960.
 */
using DorleZa.Shared;

namespace Calratec.CalratecUI.Helpers;

public static class UiRenderHelper
{
    public static int GetUiRenderTargetWidth
    {
        get
        {
            int width = Globals.GraphicsDevice.PresentationParameters.BackBufferWidth;
            return (int)(width / Globals.InterfaceOutputScale);
        }
    }
    public static int GetUiRenderTargetHeight
    {
        get
        {
            int height = Globals.GraphicsDevice.PresentationParameters.BackBufferHeight;
            return (int)(height / Globals.InterfaceOutputScale);
        }
    }
}

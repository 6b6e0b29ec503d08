/*
 * Derives the camera scale and UI scale choices (maximum, recommended, minimum) for a screen
 * resolution.
 */
using System;
using System.Linq;

namespace Calratec.CandideUI.Helpers;

public static class DisplayHelper
{
    public const int MinUiHeight = 530;
    public const int MinUiWidth = 720;
    
    public static DisplayData GetDisplayDataForResolution(int width, int height)
    {
        DisplayData data = new DisplayData();
        var ratio = (float)width / height;
        data.IsWidescreen = ratio >= 1.6f;
        // The camera scale is one step per 360 pixels of height, at least 1; the minimum is five
        // steps lower, also floored at 1.
        var cameraScaleRecommended = (int)(height / 360f);
        data.CameraScaleRecommended = Math.Max(1, cameraScaleRecommended);
        data.CameraScaleMinimum = Math.Max(1, data.CameraScaleRecommended - 5);

        var maxUiScaleWidth = height / (float)MinUiHeight;
        var maxUiScaleHeight = width / (float)MinUiWidth;

        // The UI scale counts in half steps: twice the smaller of height/530 and width/720,
        // truncated. For 3840x2160 that is 2160/530≈4.08, giving 8.
        data.UiScaleMax = ((int)(MathF.Min(maxUiScaleWidth, maxUiScaleHeight)*2));

        // At 8 and above, recommend two below the largest even value (8 gives 6). Below 4, use the
        // maximum as is. Otherwise round down to even (5 gives 4).
        if (data.UiScaleMax >= 8)
        {
            data.UiScaleRecommended = data.UiScaleMax - 2 - data.UiScaleMax % 2;
        }
        else if (data.UiScaleMax < 4)
        {
            data.UiScaleRecommended = data.UiScaleMax;
        }
        else
        {
            data.UiScaleRecommended = data.UiScaleMax - data.UiScaleMax % 2;
        }

        return data;
    }
}

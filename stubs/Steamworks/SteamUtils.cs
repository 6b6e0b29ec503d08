// Stand-in for the Steam client API (Steamworks): utilities and Steam Input. Without a Steam
// client there is no Big Picture overlay, no on-screen keyboard, no avatar image and no
// controller configured through Steam Input; each call reports that.
namespace Steamworks;

public static class SteamUtils
{
    public static bool IsSteamInBigPictureMode() => false;

    /// <summary>
    /// False: the overlay keyboard is not running, so no GamepadTextInputDismissed_t follows.
    /// </summary>
    public static bool ShowGamepadTextInput(EGamepadTextInputMode eInputMode, EGamepadTextInputLineMode eLineInputMode,
        string pchDescription, uint unCharMax, string pchExistingText) => false;

    public static bool ShowFloatingGamepadTextInput(EFloatingGamepadTextInputMode eKeyboardMode,
        int nTextFieldXPosition, int nTextFieldYPosition, int nTextFieldWidth, int nTextFieldHeight) => false;

    public static bool GetEnteredGamepadTextInput(out string pchText, uint cchText)
    {
        pchText = string.Empty;
        return false;
    }

    public static bool GetImageSize(int iImage, out uint pnWidth, out uint pnHeight)
    {
        pnWidth = 0;
        pnHeight = 0;
        return false;
    }

    public static bool GetImageRGBA(int iImage, byte[] pubDest, int nDestBufferSize) => false;
}

public static class SteamInput
{
    public static bool Init(bool bExplicitlyCallRunFrame) => true;

    /// <summary>
    /// No action manifest is loaded, so every name gives the empty handle.
    /// </summary>
    public static InputActionSetHandle_t GetActionSetHandle(string pszActionSetName) => default;

    public static InputDigitalActionHandle_t GetDigitalActionHandle(string pszActionName) => default;

    public static InputHandle_t GetControllerForGamepadIndex(int nIndex) => default;

    /// <summary>
    /// Returns how many handles were written: none, as no controller is connected through Steam.
    /// </summary>
    public static int GetConnectedControllers(InputHandle_t[] handlesOut) => 0;

    public static int GetDigitalActionOrigins(InputHandle_t inputHandle, InputActionSetHandle_t actionSetHandle,
        InputDigitalActionHandle_t digitalActionHandle, EInputActionOrigin[] originsOut) => 0;

    public static string GetGlyphPNGForActionOrigin(EInputActionOrigin eOrigin, ESteamInputGlyphSize eSize, uint unFlags) =>
        string.Empty;
}

public readonly struct InputHandle_t;

public readonly struct InputActionSetHandle_t;

public readonly struct InputDigitalActionHandle_t;

public enum EInputActionOrigin
{
}

public enum ESteamInputGlyphSize
{
    k_ESteamInputGlyphSize_Medium,
}

public enum EGamepadTextInputMode
{
    k_EGamepadTextInputModeNormal,
    k_EGamepadTextInputModePassword,
}

public enum EGamepadTextInputLineMode
{
    k_EGamepadTextInputLineModeSingleLine,
    k_EGamepadTextInputLineModeMultipleLines,
}

/// <summary>
/// The game casts its own keyboard type (single line, multiple lines, email, numeric) to this.
/// </summary>
public enum EFloatingGamepadTextInputMode
{
}

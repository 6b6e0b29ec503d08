/*
 * Initialises Steam Input once. On every Init call it looks up the menu action set and its Affirm
 * action, then asks the first connected controller which origins are bound to Affirm. When at
 * least one origin is found, it requests the medium glyph image for the first one.
 */
using DorleZa.Shared.Helpers;
using Steamworks;
using Calratec.Accessibility;

namespace Calratec.Input
{
    public static class ControllerActionManager
    {
        public static InputActionSetHandle_t MenuActionSetHandle;
        public static InputDigitalActionHandle_t MenuAffirmActionHandle;
        private static bool _initialised;

        public static void Init()
        {
            if (!_initialised)
            {
                _initialised = true;
                SteamInput.Init(false);
            }

            MenuActionSetHandle = SteamInput.GetActionSetHandle("MenuControls");
            MenuAffirmActionHandle = SteamInput.GetDigitalActionHandle("Affirm");
            SteamInput.GetControllerForGamepadIndex(0);
            // Up to 16 connected controller handles are written here; only the first is used
            // below.
            var handles = new InputHandle_t[16];
            SteamInput.GetConnectedControllers(handles);

            var numOrigins = SteamInput.GetDigitalActionOrigins(
                handles[0], MenuActionSetHandle, MenuAffirmActionHandle, ReuseActionOrigins);

            if (numOrigins == 0)
                return;
            
            SteamInput.GetGlyphPNGForActionOrigin(ReuseActionOrigins[0], ESteamInputGlyphSize.k_ESteamInputGlyphSize_Medium, 0);
        }

        /// <summary>
        /// Shared 8-slot buffer that GetDigitalActionOrigins fills on each call.
        /// </summary>
        private static readonly EInputActionOrigin[] ReuseActionOrigins = new EInputActionOrigin[8];
    }
}

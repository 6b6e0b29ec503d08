/*
 * Lets the player cycle through a fixed list of construction ids for one PlacingConstruction with
 * the mouse wheel or the first four hotkeys. Each new choice is pushed into it with
 * SetConstruction.
 */
using Calratec.Input;

namespace Calratec.PlayerMode.Construction
{
    //Holds Multiple Constructions that can be cycled through
    public class SubPlacingConstruction
    {
        public readonly string[] Constructions;
        public int SelectedConstructionIndex;

        private readonly PlacingConstruction _placingConstruction;


        public SubPlacingConstruction(string[] constructions, PlacingConstruction placingConstruction)
        {
            Constructions = constructions;
            _placingConstruction = placingConstruction;
            SelectedConstructionIndex = 0;
        }

        /// <summary>
        /// Indexes outside the list are ignored, so HotKey4 does nothing when there are only three
        /// constructions.
        /// </summary>
        public void SetSelectedIndex(int i)
        {
            if (i >= Constructions.Length || i < 0)
            {
                return;
            }

            SelectedConstructionIndex = i % Constructions.Length;
            _placingConstruction.SetConstruction(Constructions[SelectedConstructionIndex]);
        }

        public void Update()
        {
            if (InputManager.MouseScrollVerticalDelta != 0)
            {
                if (InputManager.MouseScrollVerticalDelta > 0)
                {
                    // A positive scroll delta steps back and wraps: index 0 of 3 gives (0 + 3 - 1)
                    // % 3 = 2. A negative delta steps forward.
                    SetSelectedIndex((SelectedConstructionIndex + Constructions.Length - 1) %
                                     Constructions.Length);
                }
                else
                {
                    SetSelectedIndex((SelectedConstructionIndex + 1) % Constructions.Length);
                }
            }

            // Hotkeys are checked after scrolling, so a hotkey pressed in the same call decides
            // the final index.
            if (Keybinds.HotKey1.Pressed())
            {
                SetSelectedIndex(0);
            }
            else if (Keybinds.HotKey2.Pressed())
            {
                SetSelectedIndex(1);
            }
            else if (Keybinds.HotKey3.Pressed())
            {
                SetSelectedIndex(2);
            }
            else if (Keybinds.HotKey4.Pressed())
            {
                SetSelectedIndex(3);
            }
        }
    }
}

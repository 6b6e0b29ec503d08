/*
 * Maps a player keybinding to a pair of source rectangles on one of three texture atlases, and
 * draws the binding as a sprite that blinks between the two frames. The public
 * GetSpriteDisplayData overloads choose which input to show: a controller button when a controller
 * is enabled, otherwise a mouse button before a key. The private lookups then turn that input into
 * the frame pair. The draw overloads either draw through a SpriteBatch at a screen position or
 * queue an immediate sprite with the deferred renderer at a world position.
 */
using System;
using Calratec.Graphics;
using Calratec.Input;
using Calratec.UserSettings;
using DorleZa.Shared;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Shared.Entity;

namespace Calratec.CandideUI.Helpers;

public static class PlayerInputDisplayHelper
{
    
    #region Sprite Fields

    /// <summary>
    /// Atlases are loaded when the class is first used. Every keyboard frame, and the mouse X and Y
    /// frames, come from KeysSheet.
    /// </summary>
    private static readonly Texture2D KeysSheet = Content.Texture("media/interface/controller/atlas_keys_fullcolor_16x16_black");
    
    private static readonly Texture2D MouseSheet = Content.Texture("media/interface/controller/fullcolor_black_mouse01_small02");
    
    private static readonly Texture2D HandControllerSheet = Content.Texture("media/interface/controller/16x16_all");

    /// <summary>
    /// Used when controller mode finds no button to show; both frames are the same 1x1 region at
    /// the sheet origin.
    /// </summary>
    private static readonly (Rectangle, Rectangle) ErrorFallbackFrames = (new Rectangle(0, 0, 1, 1), new Rectangle(0, 0, 1, 1));
    
    #endregion
    
    #region Usage

    /// <summary>
    /// Takes the first non-null entry of the chosen array, so null slots are skipped. In controller
    /// mode, mouse and key bindings are never considered, even when no button is bound.
    /// </summary>
    public static InputSpriteDisplayData GetSpriteDisplayData(PlayerKeyBinds keybind)
    {
        if (CandideUiSystem.ControllerEnabled)
        {
            InputSpriteDisplayData data = new()
            {
                Texture = HandControllerSheet
            };
            if (keybind.Buttons.Length != 0)
            {
                foreach (Buttons? b in keybind.Buttons)
                {
                    if (b.HasValue)
                    {
                        data.Frames = GetStandardHandControllerRectangles(b.Value);
                        return data;
                    }
                }
            }
            // Reached when the button array is empty or holds only nulls.
            data.Frames = ErrorFallbackFrames;
            return data;
        }

        // A mouse binding wins over a keyboard binding when both are set.
        if (keybind.MouseButtons.Length != 0)
        {
            foreach (MouseButtons? b in keybind.MouseButtons)
            {
                if (b.HasValue)
                {
                    return GetStandardMouseRectangles(b.Value);
                }
            }
        }

        if (keybind.Keys.Length != 0)
        {
            foreach (Keys? k in keybind.Keys)
            {
                if (k.HasValue)
                {
                    return new InputSpriteDisplayData()
                    {
                        Texture = KeysSheet,
                        Frames = GetStandardKeyboardKeyRectangles(k.Value)
                    };
                }
            }
        }

        // With nothing bound, the Keys.None frames are shown and NoKeybindingSet is flagged.
        return new InputSpriteDisplayData()
        {
            Texture = KeysSheet,
            Frames = GetStandardKeyboardKeyRectangles(Keys.None),
            NoKeybindingSet = true
        };
    }
    
    /// <summary>
    /// Uses the same priority order as the PlayerKeyBinds overload, but reads only element 0 of the
    /// chosen array instead of searching for a non-null entry.
    /// </summary>
    public static InputSpriteDisplayData GetSpriteDisplayData(SuperKeybind keybind)
    {
        var currentBind = keybind.CurrentKeybind;
        InputSpriteDisplayData data = new();
        if (CandideUiSystem.ControllerEnabled)
        {
            data.Texture = HandControllerSheet;
            if (currentBind.Buttons.Length != 0)
            {
                data.Frames = GetStandardHandControllerRectangles(currentBind.Buttons[0]);
            }
            else
            {
                data.Frames = ErrorFallbackFrames;
            }
        }
        else if (currentBind.MouseButtons.Length != 0)
        {
            // Replaces data wholesale, because the mouse lookup sets both the texture and the
            // frames.
            data = GetStandardMouseRectangles(currentBind.MouseButtons[0]);
        }
        else if (currentBind.Keys.Length != 0)
        {
            data.Texture = KeysSheet;
            data.Frames = GetStandardKeyboardKeyRectangles(currentBind.Keys[0]);
        }
        else
        {
            data.Texture = KeysSheet;
            data.Frames = GetStandardKeyboardKeyRectangles(Keys.None);
            data.NoKeybindingSet = true;
        }

        return data;
    }

    #endregion

    #region UI Input Suggestions

    /// <summary>
    /// Left, right and middle use 19x27 frames on MouseSheet, while X and Y use 16x17 frames on
    /// KeysSheet. Any other value throws ArgumentOutOfRangeException.
    /// </summary>
    private static InputSpriteDisplayData GetStandardMouseRectangles(MouseButtons button)
    {
        InputSpriteDisplayData data = new();
        switch (button)
        {
	        case MouseButtons.Left:
		        data.Texture = MouseSheet;
		        data.Frames = (new Rectangle(219, 0, 19, 27), new Rectangle(267, 0, 19, 27));
		        break;
	        case MouseButtons.Right:
		        data.Texture = MouseSheet;
		        data.Frames = (new Rectangle(123,0,19,27), new Rectangle(171,0,19,27));
		        break;
	        case MouseButtons.Middle:
		        data.Texture = MouseSheet;
		        data.Frames = (new Rectangle(3, 0, 19, 27), new Rectangle(27, 0, 19, 27)); 
		        break;
	        case MouseButtons.X:
		        data.Texture = KeysSheet;
		        data.Frames = (new Rectangle(145,19,16,17), new Rectangle(163,19,16,17)); 
		        break;
	        case MouseButtons.Y:
		        data.Texture = KeysSheet;
		        data.Frames = (new Rectangle(145,54,16,17), new Rectangle(163,54,16,17)); 
		        break;
	        default:
		        throw new ArgumentOutOfRangeException(nameof(button), button, null);
        }

        return data;
    }
    
    /// <summary>
    /// Most buttons pair two frames in the same row, 16 pixels apart. The thumbstick directions
    /// instead pair a stick frame with a direction frame taken from a lower row.
    /// </summary>
    private static (Rectangle, Rectangle) GetStandardHandControllerRectangles(Buttons button)
    {
	    // Fixed to Xbox, so the layout switch below never moves the frames. The other cases would
	    // shift both frames right by 48, 96 or 144 pixels.
	    HandControllerType handControllerType = HandControllerType.Xbox;
	    (Rectangle, Rectangle) rect;
	    switch (button)
	    {
		    // None and BigButton return immediately and so bypass the layout shift.
		    case Buttons.None:
		    case Buttons.BigButton:
			    return (new Rectangle(0, 0, 15, 15), new Rectangle(16, 0, 15, 15));
		    case Buttons.DPadUp:
				rect = (new Rectangle(0, 192, 16, 16), new Rectangle(16, 192, 16, 16));
			    break;
		    case Buttons.DPadRight:
				rect = (new Rectangle(0, 208, 16, 16), new Rectangle(16, 208, 16, 16));
				break;
		    case Buttons.DPadDown:
			    rect = (new Rectangle(0, 224, 16, 16), new Rectangle(16, 224, 16, 16));
				break;
		    case Buttons.DPadLeft:
			    rect = (new Rectangle(0, 240, 16, 16), new Rectangle(16, 240, 16, 16));
				break;
		    case Buttons.Start:
			    rect = (new Rectangle(0, 176, 15, 15), new Rectangle(16, 176, 15, 15));
				break;
		    case Buttons.Back:
			    rect = (new Rectangle(0, 160, 15, 15), new Rectangle(16, 160, 15, 15));
				break;
		    case Buttons.LeftStick:
			    rect = (new Rectangle(0, 256, 15, 15), new Rectangle(16, 256, 15, 15));
				break;
		    case Buttons.RightStick:
			    rect = (new Rectangle(48, 256, 15, 15), new Rectangle(64, 256, 15, 15));
				break;
		    case Buttons.LeftShoulder:
			    rect = (new Rectangle(0, 96, 16, 16), new Rectangle(16, 96, 16, 16));
				break;
		    case Buttons.RightShoulder:
			    rect = (new Rectangle(0, 112, 16, 16), new Rectangle(16, 112, 16, 16));
				break;
		    case Buttons.A:
			    rect = (new Rectangle(0, 32, 15, 15), new Rectangle(16, 32, 15, 15));
				break;
		    case Buttons.B:
			    rect = (new Rectangle(0, 48, 15, 15), new Rectangle(16, 48, 15, 15));
				break;
		    case Buttons.X:
			    rect = (new Rectangle(0, 64, 15, 15), new Rectangle(16, 64, 15, 15));
				break;
		    case Buttons.Y:
			    rect = (new Rectangle(0, 80, 15, 15), new Rectangle(16, 80, 15, 15));
				break;
		    case Buttons.RightTrigger:
			    rect = (new Rectangle(0, 144, 16, 16), new Rectangle(16, 144, 16, 16));
				break;
		    case Buttons.LeftTrigger:
			    rect = (new Rectangle(0, 128, 16, 16), new Rectangle(16, 128, 16, 16));
				break;
		    // For example, RightThumbstickUp pairs the frame at (48, 256) with the one at (48,
		    // 272).
		    case Buttons.RightThumbstickUp:
			    rect = (new Rectangle(48, 256, 15, 15), new Rectangle(48, 272, 15, 15));
				break;
		    case Buttons.RightThumbstickDown:
			    rect = (new Rectangle(48, 256, 15, 15), new Rectangle(64, 272, 15, 15));
				break;
		    case Buttons.RightThumbstickRight:
			    rect = (new Rectangle(48, 256, 15, 15), new Rectangle(64, 288, 15, 15));
				break;
		    case Buttons.RightThumbstickLeft:
			    rect = (new Rectangle(48, 256, 15, 15), new Rectangle(48, 288, 15, 15));
				break;
		    case Buttons.LeftThumbstickUp:
			    rect = (new Rectangle(0, 256, 15, 15), new Rectangle(0, 272, 15, 15));
				break;
		    case Buttons.LeftThumbstickDown:
			    rect = (new Rectangle(0, 256, 15, 15), new Rectangle(16, 272, 15, 15));
				break;
		    case Buttons.LeftThumbstickRight:
			    rect = (new Rectangle(0, 256, 15, 15), new Rectangle(16, 288, 15, 15));
				break;
		    case Buttons.LeftThumbstickLeft:
			    rect = (new Rectangle(0, 256, 15, 15), new Rectangle(0, 288, 15, 15));
				break;
		    default:
			    // Any button not listed throws.
			    throw new ArgumentOutOfRangeException(nameof(button), button, null);
	    }
	    
	    switch (handControllerType)
	    {
		    case HandControllerType.WhiteNintendo:
			    rect.Item1.Location += new Point(144, 0);
			    rect.Item2.Location += new Point(144, 0);
			    break;
		    case HandControllerType.BlackNintendo:
			    rect.Item1.Location += new Point(96, 0);
			    rect.Item2.Location += new Point(96, 0);
			    break;
		    case HandControllerType.PS:
			    rect.Item1.Location += new Point(48, 0);
			    rect.Item2.Location += new Point(48, 0);
			    break;
		    case HandControllerType.Xbox:
			    break;
		    default:
			    throw new ArgumentOutOfRangeException();
	    }
	    return rect;
    }
    
    /// <summary>
    /// Searches three uniform grids in turn, then a table of wider keys. In each grid the row y is
    /// (17 + 1) * keyIndex, and the on frame sits 18 pixels right of the off frame. Example: Keys.C
    /// has index 2, which gives off (612, 36, 17, 17) and on (630, 36, 17, 17).
    /// </summary>
    private static (Rectangle off, Rectangle on) GetStandardKeyboardKeyRectangles(Keys key)
    {
	    int sourceX = 612, sourceY = 0;
	    int separation = 1;
	    int width = 17, height = 17;
	    int keyIndex;
	    switch (key)
	    {
		    case Keys.A: keyIndex = 00; break;
		    case Keys.B: keyIndex = 01; break;
		    case Keys.C: keyIndex = 02; break;
		    case Keys.D: keyIndex = 03; break;
		    case Keys.E: keyIndex = 04; break;
		    case Keys.F: keyIndex = 05; break;
		    case Keys.G: keyIndex = 06; break;
		    case Keys.H: keyIndex = 07; break;
		    case Keys.I: keyIndex = 08; break;
		    case Keys.J: keyIndex = 09; break;
		    case Keys.K: keyIndex = 10; break;
		    case Keys.L: keyIndex = 11; break;
		    case Keys.M: keyIndex = 12; break;
		    case Keys.N: keyIndex = 13; break;
		    case Keys.O: keyIndex = 14; break;
		    case Keys.P: keyIndex = 15; break;
		    case Keys.Q: keyIndex = 16; break;
		    case Keys.R: keyIndex = 17; break;
		    case Keys.S: keyIndex = 18; break;
		    case Keys.T: keyIndex = 19; break;
		    case Keys.U: keyIndex = 20; break;
		    case Keys.V: keyIndex = 21; break;
		    case Keys.W: keyIndex = 22; break;
		    case Keys.X: keyIndex = 23; break;
		    case Keys.Y: keyIndex = 24; break;
		    case Keys.Z: keyIndex = 25; break;
		    default:     keyIndex = -1; break;
	    }
	    if (keyIndex != -1) return new(
		    new Rectangle(sourceX+0,     sourceY + (height + separation) * keyIndex, width, height), 
		    new Rectangle(sourceX+width+separation, sourceY + (height + separation) * keyIndex, width, height));
	    
	    // Digits start at index 16 in this column, so D0 lands at y = 288 with x at 378 and 396.
	    // The comma and period take the first two rows.
	    sourceX = 378;
	    switch (key)
	    {
		    case Keys.D0: keyIndex = 16; break;
		    case Keys.D1: keyIndex = 17; break;
		    case Keys.D2: keyIndex = 18; break;
		    case Keys.D3: keyIndex = 19; break;
		    case Keys.D4: keyIndex = 20; break;
		    case Keys.D5: keyIndex = 21; break;
		    case Keys.D6: keyIndex = 22; break;
		    case Keys.D7: keyIndex = 23; break;
		    case Keys.D8: keyIndex = 24; break;
		    case Keys.D9: keyIndex = 25; break;
		    case Keys.OemComma: keyIndex = 00; break;
		    case Keys.OemPeriod: keyIndex = 01; break;
		    default:      keyIndex = -1; break;
	    }
	    if (keyIndex != -1) return new(
		    new Rectangle(sourceX+0,     (height + separation) * keyIndex, width, height), 
		    new Rectangle(sourceX+width+separation, (height + separation) * keyIndex, width, height));
	    
	    // Keys.None has index 4, giving frames at (144, 72) and (162, 72). LeftAlt and RightAlt
	    // share index 36, which is y = 648.
	    sourceX = 144;
	    switch (key)
	    {
		    case Keys.None:     keyIndex = 04; break;
		    case Keys.Up:       keyIndex = 06; break;
		    case Keys.Right:    keyIndex = 07; break;
		    case Keys.Down:     keyIndex = 08; break;
		    case Keys.Left:     keyIndex = 09; break;
		    case Keys.F1:       keyIndex = 10; break;
		    case Keys.F2:       keyIndex = 11; break;
		    case Keys.F3:       keyIndex = 12; break;
		    case Keys.F4:       keyIndex = 13; break;
		    case Keys.F5:       keyIndex = 14; break;
		    case Keys.F6:       keyIndex = 15; break;
		    case Keys.F7:       keyIndex = 16; break;
		    case Keys.F8:       keyIndex = 17; break;
		    case Keys.F9:       keyIndex = 18; break;
		    case Keys.F10:      keyIndex = 19; break;
		    case Keys.F11:      keyIndex = 20; break;
		    case Keys.F12:      keyIndex = 21; break;
		    case Keys.Tab:      keyIndex = 32; break;
		    case Keys.LeftShift:  keyIndex = 33; break;
		    case Keys.Enter:    keyIndex = 34; break;
		    case Keys.Escape:   keyIndex = 35; break;
		    case Keys.LeftAlt:    keyIndex = 36; break;
		    case Keys.RightAlt:   keyIndex = 36; break; 
		    default:            keyIndex = -1; break;
	    }
	    if (keyIndex != -1) return new(
		    new Rectangle(sourceX+0,     (height + separation) * keyIndex, width, height), 
		    new Rectangle(sourceX+width+separation, (height + separation) * keyIndex, width, height));
	    
	    // Keys matched by no grid end up here. LeftControl and RightControl share frames, and any
	    // other key falls back to the same frames as Keys.None.
	    switch (key)
	    {
		    case Keys.RightShift:     return new(new Rectangle(288, 468, 21, 17), new Rectangle(324, 468, 21, 17));
		    case Keys.LeftControl:    return new(new Rectangle(288, 486, 21, 17), new Rectangle(324, 486, 21, 17));
		    case Keys.RightControl:   return new(new Rectangle(288, 486, 21, 17), new Rectangle(324, 486, 21, 17));
		    case Keys.Back:     return new(new Rectangle(288, 522, 25, 17), new Rectangle(324, 522, 25, 17));
		    case Keys.Space:    return new(new Rectangle(289, 544, 32, 13), new Rectangle(325, 544, 32, 13));
		    default:            return new(new Rectangle(144, 72,  17, 17), new Rectangle(162,  72,  17, 17));
	    }
    }
    
	#endregion
	
	#region API

	/// <summary>
	/// Draws the current frame untinted at a screen position through the caller's SpriteBatch,
	/// which must already have been begun.
	/// </summary>
	public static void DrawPlayerInputSuggestion(SpriteBatch batch, SuperKeybind keyBind, Vector2 screenSpacePosition)
	{
		// The flag flips every half second of total game time. At 3.2 s the remainder 0.2 is below
		// 0.5, so Item2 is drawn; at 3.7 s, Item1 is drawn.
		bool state = (float)Globals.GameTime.TotalGameTime.TotalSeconds % 1f < .5f;
		InputSpriteDisplayData data = GetSpriteDisplayData(keyBind);
		batch.Draw(data.Texture, screenSpacePosition, state ? data.Frames.Item2 : data.Frames.Item1, Color.White);
	}

	public static void DrawPlayerInputSuggestion(SpriteBatch batch, SuperKeybind keyBind, EntityWrapper playerEntity)
	{
		// Anchors the prompt 54 units along Z and 9 units along negative X from the entity, then
		// converts that point to screen space.
		DrawPlayerInputSuggestion(batch, keyBind, (playerEntity.Position+new Vector3(-9,0,54)).ToScreenSpace());
	}
	
	public static void DrawPlayerInputSuggestion(SuperKeybind keyBind, EntityWrapper playerEntity)
	{
		// Takes the world-space path instead, raising the sprite 32 units on Z.
		DrawPlayerInputSuggestion(keyBind, playerEntity.Position+new Vector3(0,0,32));
	}
	
	public static void DrawPlayerInputSuggestion(SuperKeybind keyBind, Vector3 position)
	{
		// Uses the same half-second blink as the SpriteBatch overload.
		bool state = (float)Globals.GameTime.TotalGameTime.TotalSeconds % 1f < .5f;
		InputSpriteDisplayData data = GetSpriteDisplayData(keyBind);
		// Queues one sprite per call with the deferred renderer. The white colour leaves the
		// texture untinted, and angle, depth and mesh offset are all zero.
		DeferredRenderer.AddImmediateSprite(new ImmediateSprite
		{
			Angle = 0f,
			Color = new Vector4(1f, 1f, 1f, 1f),
			Frame = state ? data.Frames.Item2 : data.Frames.Item1,
			Position = position,
			Texture = data.Texture,
			Depth = 0.0f,
			MeshOffset = Vector3.Zero,
			Old = true
		});
	}
	
	#endregion
    
}

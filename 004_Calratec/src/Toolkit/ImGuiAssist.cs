/*
 * Lets Dear ImGui widgets edit Microsoft.Xna.Framework vectors, loose floats and bytes, and adds
 * tooltip and hover helpers. Each editing method copies the caller's components into a
 * System.Numerics vector, hands that to the matching ImGui call by ref, and then copies every
 * component back. The boolean each ImGui widget returns is dropped, so these methods cannot report
 * whether the user changed anything. All of them submit widgets and so must run while an ImGui
 * frame and window are being built.
 */
using ImGuiNET;

namespace Calratec.Toolkit
{
    /// <summary>
    /// Stateless static class whose wrappers differ only in which vector width, ImGui widget and
    /// options they forward.
    /// </summary>
    public static class ImGuiAssist
    {
        /// <summary>
        /// The two floats travel together because ImGui.InputFloat2 edits one
        /// System.Numerics.Vector2. Both refs are rewritten on every call, even on frames where the
        /// user typed nothing, with their own values.
        /// </summary>
        public static void InputFloat(string label, ref float v1, ref float v2)
        {
            System.Numerics.Vector2 v = default(System.Numerics.Vector2);
            v.X = v1;
            v.Y = v2;
            ImGui.InputFloat2(label, ref v);
            v1 = v.X;
            v2 = v.Y;
        }

        public static void InputFloat(string label, ref Microsoft.Xna.Framework.Vector2 vec)
        {
            System.Numerics.Vector2 v = default(System.Numerics.Vector2);
            v.X = vec.X;
            v.Y = vec.Y;
            ImGui.InputFloat2(label, ref v);
            vec.X = v.X;
            vec.Y = v.Y;
        }

        /// <summary>
        /// Shows one three-field input. The XNA vector fills X and Y, and the separate float sits
        /// in Z and is written back only to v3.
        /// </summary>
        public static void InputFloat(string label, ref Microsoft.Xna.Framework.Vector2 vec, ref float v3)
        {
            System.Numerics.Vector3 v = default(System.Numerics.Vector3);
            v.X = vec.X;
            v.Y = vec.Y;
            v.Z = v3;
            ImGui.InputFloat3(label, ref v);
            vec.X = v.X;
            vec.Y = v.Y;
            v3 = v.Z;
        }

        public static void InputFloat(string label, ref float v1, ref float v2, ref float v3)
        {
            System.Numerics.Vector3 v = default(System.Numerics.Vector3);
            v.X = v1;
            v.Y = v2;
            v.Z = v3;
            ImGui.InputFloat3(label, ref v);
            v1 = v.X;
            v2 = v.Y;
            v3 = v.Z;
        }

        public static void InputFloat(string label, ref Microsoft.Xna.Framework.Vector3 vec)
        {
            System.Numerics.Vector3 v = default(System.Numerics.Vector3);
            v.X = vec.X;
            v.Y = vec.Y;
            v.Z = vec.Z;
            ImGui.InputFloat3(label, ref v);
            vec.X = v.X;
            vec.Y = v.Y;
            vec.Z = v.Z;
        }

        /// <summary>
        /// Four separate floats map in order to X, Y, Z and W of a single four-field input.
        /// </summary>
        public static void InputFloat(string label, ref float v1, ref float v2, ref float v3, ref float v4)
        {
            System.Numerics.Vector4 v = default(System.Numerics.Vector4);
            v.X = v1;
            v.Y = v2;
            v.Z = v3;
            v.W = v4;
            ImGui.InputFloat4(label, ref v);
            v1 = v.X;
            v2 = v.Y;
            v3 = v.Z;
            v4 = v.W;
        }

        public static void InputFloat(string label, ref Microsoft.Xna.Framework.Vector4 vec)
        {
            System.Numerics.Vector4 v = default(System.Numerics.Vector4);
            v.X = vec.X;
            v.Y = vec.Y;
            v.Z = vec.Z;
            v.W = vec.W;
            ImGui.InputFloat4(label, ref v);
            vec.X = v.X;
            vec.Y = v.Y;
            vec.Z = v.Z;
            vec.W = v.W;
        }

        /// <summary>
        /// The Vector3 supplies the first three fields and v4 the fourth, so edits to the last
        /// field land only in v4.
        /// </summary>
        public static void InputFloat(string label, ref Microsoft.Xna.Framework.Vector3 vec, ref float v4)
        {
            System.Numerics.Vector4 v = default(System.Numerics.Vector4);
            v.X = vec.X;
            v.Y = vec.Y;
            v.Z = vec.Z;
            v.W = v4;
            ImGui.InputFloat4(label, ref v);
            vec.X = v.X;
            vec.Y = v.Y;
            vec.Z = v.Z;
            v4 = v.W;
        }

        /// <summary>
        /// One min/max pair bounds the slider for all three components; there is no per-axis range.
        /// </summary>
        public static void SliderFloat(string label, ref Microsoft.Xna.Framework.Vector3 vec, float min, float max)
        {
            System.Numerics.Vector3 v = default(System.Numerics.Vector3);
            v.X = vec.X;
            v.Y = vec.Y;
            v.Z = vec.Z;
            ImGui.SliderFloat3(label, ref v, min, max);
            vec.X = v.X;
            vec.Y = v.Y;
            vec.Z = v.Z;
        }

        /// <summary>
        /// Same slider as the Vector3 form, but the third component comes from and returns to the
        /// separate float v3.
        /// </summary>
        public static void SliderFloat(string label, ref Microsoft.Xna.Framework.Vector2 vec, ref float v3, float min, float max)
        {
            System.Numerics.Vector3 v = default(System.Numerics.Vector3);
            v.X = vec.X;
            v.Y = vec.Y;
            v.Z = v3;
            ImGui.SliderFloat3(label, ref v, min, max);
            vec.X = v.X;
            vec.Y = v.Y;
            v3 = v.Z;
        }

        /// <summary>
        /// Drag speed is fixed at 1 value per pixel of mouse movement, and no bounds are passed.
        /// </summary>
        public static void DragFloat(string label, ref Microsoft.Xna.Framework.Vector2 vec)
        {
            System.Numerics.Vector2 v = default(System.Numerics.Vector2);
            v.X = vec.X;
            v.Y = vec.Y;
            ImGui.DragFloat2(label, ref v, 1f);
            vec.X = v.X;
            vec.Y = v.Y;
        }

        public static void DragFloat(string label, ref float v1, ref float v2)
        {
            System.Numerics.Vector2 v = default(System.Numerics.Vector2);
            v.X = v1;
            v.Y = v2;
            ImGui.DragFloat2(label, ref v, 1f);
            v1 = v.X;
            v2 = v.Y;
        }

        /// <summary>
        /// The float.MinValue/float.MaxValue defaults leave the drag effectively unbounded unless
        /// the caller narrows it.
        /// </summary>
        public static void DragFloat(string label, ref Microsoft.Xna.Framework.Vector2 vec, float speed, float min = float.MinValue, float max = float.MaxValue)
        {
            System.Numerics.Vector2 v = default(System.Numerics.Vector2);
            v.X = vec.X;
            v.Y = vec.Y;
            ImGui.DragFloat2(label, ref v, speed, min, max);
            vec.X = v.X;
            vec.Y = v.Y;
        }

        /// <summary>
        /// format is ImGui's printf-style display pattern, for example "%.2f" to show two decimals.
        /// It only changes how the number is shown; the stored float keeps full precision.
        /// </summary>
        public static void DragFloat(string label, ref Microsoft.Xna.Framework.Vector2 vec, string format, float speed = 1f, float min = float.MinValue, float max = float.MaxValue)
        {
            System.Numerics.Vector2 v = default(System.Numerics.Vector2);
            v.X = vec.X;
            v.Y = vec.Y;
            ImGui.DragFloat2(label, ref v, speed, min, max, format);
            vec.X = v.X;
            vec.Y = v.Y;
        }

        public static void DragFloat(string label, ref Microsoft.Xna.Framework.Vector3 vec, float speed = 1f, float min = float.MinValue, float max = float.MaxValue)
        {
            System.Numerics.Vector3 v = default(System.Numerics.Vector3);
            v.X = vec.X;
            v.Y = vec.Y;
            v.Z = vec.Z;
            ImGui.DragFloat3(label, ref v, speed, min, max);
            vec.X = v.X;
            vec.Y = v.Y;
            vec.Z = v.Z;
        }

        public static void DragFloat(string label, ref Microsoft.Xna.Framework.Vector3 vec, string format, float speed = 1f, float min = float.MinValue, float max = float.MaxValue)
        {
            System.Numerics.Vector3 v = default(System.Numerics.Vector3);
            v.X = vec.X;
            v.Y = vec.Y;
            v.Z = vec.Z;
            ImGui.DragFloat3(label, ref v, speed, min, max, format);
            vec.X = v.X;
            vec.Y = v.Y;
            vec.Z = v.Z;
        }

        /// <summary>
        /// Unlike the other drag overloads, the speed is fixed at 1 and only the range can be
        /// chosen. The range applies to X, Y and the extra float alike.
        /// </summary>
        public static void DragFloat(string label, ref Microsoft.Xna.Framework.Vector2 vec, ref float v3, float min, float max)
        {
            System.Numerics.Vector3 v = default(System.Numerics.Vector3);
            v.X = vec.X;
            v.Y = vec.Y;
            v.Z = v3;
            ImGui.DragFloat3(label, ref v, 1f, min, max);
            vec.X = v.X;
            vec.Y = v.Y;
            v3 = v.Z;
        }

        /// <summary>
        /// ColorEdit3 reads the three components as red, green and blue in the 0..1 range, so a
        /// colour stored as 0..255 must be scaled before it is passed in.
        /// </summary>
        internal static void ColorEdit(string label, ref Microsoft.Xna.Framework.Vector3 vec)
        {
            System.Numerics.Vector3 v = default(System.Numerics.Vector3);
            v.X = vec.X;
            v.Y = vec.Y;
            v.Z = vec.Z;
            ImGui.ColorEdit3(label, ref v);
            vec.X = v.X;
            vec.Y = v.Y;
            vec.Z = v.Z;
        }

        internal static void ColorEdit(string label, ref Microsoft.Xna.Framework.Vector3 vec, ImGuiColorEditFlags flags)
        {
            System.Numerics.Vector3 v = default(System.Numerics.Vector3);
            v.X = vec.X;
            v.Y = vec.Y;
            v.Z = vec.Z;
            ImGui.ColorEdit3(label, ref v, flags);
            vec.X = v.X;
            vec.Y = v.Y;
            vec.Z = v.Z;
        }

        /// <summary>
        /// The fourth component is edited as alpha alongside RGB.
        /// </summary>
        internal static void ColorEdit(string label, ref Microsoft.Xna.Framework.Vector4 vec)
        {
            System.Numerics.Vector4 v = default(System.Numerics.Vector4);
            v.X = vec.X;
            v.Y = vec.Y;
            v.Z = vec.Z;
            v.W = vec.W;
            ImGui.ColorEdit4(label, ref v);
            vec.X = v.X;
            vec.Y = v.Y;
            vec.Z = v.Z;
            vec.W = v.W;
        }

        internal static void ColorEdit(string label, ref Microsoft.Xna.Framework.Vector4 vec, ImGuiColorEditFlags flags)
        {
            System.Numerics.Vector4 v = default(System.Numerics.Vector4);
            v.X = vec.X;
            v.Y = vec.Y;
            v.Z = vec.Z;
            v.W = vec.W;
            ImGui.ColorEdit4(label, ref v, flags);
            vec.X = v.X;
            vec.Y = v.Y;
            vec.Z = v.Z;
            vec.W = v.W;
        }

        /// <summary>
        /// IsItemHovered refers to the most recently submitted item, so call this right after the
        /// widget the tip belongs to.
        /// </summary>
        internal static void ToolTip(string tip)
        {
            if (ImGui.IsItemHovered())
            {
                ImGui.BeginTooltip();
                // Wraps the tip at 35 font heights; with a 13-pixel font, lines break at 455
                // pixels.
                ImGui.PushTextWrapPos(ImGui.GetFontSize() * 35f);
                // TextUnformatted shows the string literally, so a '%' in the tip is not treated
                // as a format specifier.
                ImGui.TextUnformatted(tip);
                ImGui.PopTextWrapPos();
                ImGui.EndTooltip();
            }
        }

        /// <summary>
        /// Draws a dimmed "(?)" marker on the same line as the previous widget. The hover test
        /// below then checks that marker, not the widget before it.
        /// </summary>
        internal static void HelpTip(string tip)
        {
            ImGui.SameLine();
            ImGui.TextDisabled("(?)");
            if (ImGui.IsItemHovered())
            {
                ImGui.BeginTooltip();
                ImGui.PushTextWrapPos(ImGui.GetFontSize() * 35f);
                ImGui.TextUnformatted(tip);
                ImGui.PopTextWrapPos();
                ImGui.EndTooltip();
            }
        }

        /// <summary>
        /// Edits a byte through an int slider, because ImGui has no byte widget.
        /// </summary>
        public static void DragByte(string text, ref byte value, int min, int max, string format = null)
        {
            // An inverted range is collapsed rather than rejected: min 10 and max 5 become 10..10,
            // so the slider can only hold 10.
            if (max < min)
            {
                max = min;
            }
            int v = value;
            // A null format selects the overload that uses ImGui's default integer display.
            if (format != null)
            {
                ImGui.SliderInt(text, ref v, min, max, format);
            }
            else
            {
                ImGui.SliderInt(text, ref v, min, max);
            }
            // The cast keeps only the low 8 bits in an unchecked context, so the bounds should
            // stay within 0..255 for the value to round-trip. A slider at 300, for example, would
            // store 44.
            value = (byte)v;
        }

        /// <summary>
        /// Returns whether the mouse is over an ImGui window during the current frame, so it
        /// reflects the state ImGui has at the time of the call.
        /// </summary>
        public static bool MouseIsOverImgui()
        {
            // AnyWindow checks every overlay window, not just the current one.
            // AllowWhenBlockedByActiveItem keeps this true while a widget is being dragged.
            return ImGui.IsWindowHovered(ImGuiHoveredFlags.AnyWindow | ImGuiHoveredFlags.AllowWhenBlockedByActiveItem);
        }
    }
}

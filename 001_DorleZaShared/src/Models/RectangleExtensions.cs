/*
 * Adds an inlined conversion from an integer Rectangle to a RectangleF, copying position and size
 * unchanged.
 */
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Models
{
    public static class RectangleExtensions
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static RectangleF ToRectangleF(this Rectangle rectangle)
        {
            return new(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }
    }
}

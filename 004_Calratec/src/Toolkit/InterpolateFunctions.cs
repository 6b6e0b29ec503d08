/*
 * Two easing choices, Linear and Smoother; Linear, being zero, is the default.
 */
namespace Calratec.Toolkit;

public enum InterpolateFunctions
{
    Linear,
    Smoother
}

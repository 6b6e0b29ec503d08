/*
 * Delegate that receives each interpolated value of type T.
 */
namespace Calratec.Toolkit;

public delegate void AutoInterpolater<T>(T value);

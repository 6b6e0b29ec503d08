/*
 * Advances by a time step with Interpolate and reports completion with IsDone.
 */
namespace Calratec.Toolkit;

public interface IInterpolater
{
    void Interpolate(double dt);
    bool IsDone();
}

/*
 * Handler that receives model updates through OnUpdate and keeps a settable HasData flag;
 * contravariant in T.
 */
namespace Calratec.Toolkit.Getters;

public interface IResponseHandler<in T>
{
    public bool HasData { get; set; }
    public void OnUpdate(T model);
}

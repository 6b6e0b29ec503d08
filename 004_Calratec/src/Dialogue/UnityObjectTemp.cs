/*
 * Declares an empty class with no members or behaviour.
 */
namespace Calratec.Dialogue
{
    public class UnityObjectTemp
    {
    }
}

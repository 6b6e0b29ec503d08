/*
 * Three checkbox sizes, small, medium and large; Small, being zero, is the default.
 */
namespace Calratec.CandideUI.Input;

public enum CheckboxType
{
    Small,
    Medium, 
    Large
}

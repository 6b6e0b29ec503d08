/*
 * Two input filters, OnlyNumbers or All; OnlyNumbers, being zero, is the default value.
 */
namespace Calratec.CandideUI.Input;

public enum InputFocusableType
{
    OnlyNumbers,
    All
}

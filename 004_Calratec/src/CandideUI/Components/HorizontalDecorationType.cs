/*
 * Four decoration choices: small, large, none, and NoneBlue, valued zero to three.
 */
namespace Calratec.CandideUI.Components;

public enum HorizontalDecorationType
{
    Small,
    Large,
    None,
    NoneBlue
}

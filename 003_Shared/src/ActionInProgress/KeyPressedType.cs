/*
 * Key-press outcomes numbered Crit 0, Fail 1, Miss 2, Hit 3.
 */
namespace Shared.ActionInProgress;

public enum KeyPressedType
{
    Crit = 0,
    Fail,
    Miss,
    Hit
}

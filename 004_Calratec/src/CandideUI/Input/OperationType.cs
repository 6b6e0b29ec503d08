/*
 * Three edit operations, insert, delete and replace, visible only inside this assembly.
 */
namespace Calratec.CandideUI.Input;

internal enum OperationType
{
    Insert,
    Delete,
    Replace
}

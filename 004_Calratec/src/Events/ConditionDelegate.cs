/*
 * A parameterless callback returning a bool, used to test a condition.
 */
namespace Calratec.Events;

public delegate bool ConditionDelegate();

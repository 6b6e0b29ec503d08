/*
 * Describes a pending change that handlers can cancel; OldValue is fixed, while handlers may
 * replace NewValue.
 */
namespace Calratec.CandideUI;

public class ValueChangingEventArgs<T> : CancellableEventArgs
{
    public T OldValue { get; private set; }
    public T NewValue { get; set; }

    public ValueChangingEventArgs(T oldValue, T newValue)
    {
        OldValue = oldValue;
        NewValue = newValue;
    }
}

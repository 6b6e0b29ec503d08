
/*
 * Conditions are polled through Done(): one kind calls a stored delegate, and the other compares
 * elapsed game time with a duration measured from its construction.
 */
namespace Calratec.Events;


public abstract class Condition
{
    public abstract bool Done();
}
public class LambdaCondition : Condition
{
    public readonly ConditionDelegate Del;
    public LambdaCondition(ConditionDelegate deleage)
    {
        Del = deleage;
    }

    override public bool Done()
    {
        return Del.Invoke();
    }
}
public class TimerCondition : Condition
{
    readonly double _time;
    readonly double _startTime;

    public TimerCondition(double time)
    {
        _time = time;
        _startTime = Globals.GameTime.TotalGameTime.TotalSeconds;
    }

    override public bool Done()
    {
        // The comparison is strict: with _time 2 and a start at 10 s, Done is still false at 12 s
        // and becomes true just after.
        return _time < (Globals.GameTime.TotalGameTime.TotalSeconds - _startTime);
    }
}

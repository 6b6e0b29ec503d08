/*
 * Silent zero-length delay that spends dt until _timer reaches _duration, passing any leftover on
 * to later components. With duration 0.5, timer 0.4 and dt 0.3, it uses 0.1 and leaves dt at 0.2.
 * When dt is no more than the remaining time, all of dt is used. Continue jumps to the end and
 * returns true.
 */
namespace Calratec.Scripts.DialogueComponents.ElementaryComponents
{
    internal class Pause : IDialogueComponent
    {
        private readonly double _duration;
        private double _timer;

        public Pause(double duration)
        {
            _duration = duration;
        }

        public bool IsReady()
        {
            return _timer >= _duration;
        }

        public int GetCurrentCharacterIndex()
        {
            return 0;
        }

        public string GetFinishedTextToDisplay()
        {
            return "";
        }

        public int GetLength()
        {
            return 0;
        }

        public bool Continue()
        {
            _timer = _duration;
            return true;
        }

        public void Update(ref double dt, DialogueInfo info)
        {
            double dif = _duration - _timer;

            if (dif < dt)
            {
                dt -= dif;
                _timer = _duration;
            }
            else
            {
                _timer += dt;
                dt = 0;
            }
        }

        public override string ToString()
        {
            return $"[PAUSE: {_duration}]";
        }
    }
}

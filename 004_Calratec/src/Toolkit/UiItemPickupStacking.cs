/*
 * Builds up an extra item amount that grows faster the longer Update keeps being called after
 * Restart, which seeds the count at 1. GetExtraAmount hands over the count and resets it to zero.
 */
namespace Calratec.Toolkit
{
    public class UiItemPickupStacking
    {
        private float _timer;
        private float _tickTimer;
        private float _tickRate = float.MaxValue;
        private int _currentAmountMod = 1;
        private int _currentAmount;
        
        public void Restart()
        {
            _tickRate = float.MaxValue;
            _timer = 0f;
            _tickTimer = 0f;
            _currentAmount = 1;
            _currentAmountMod = 1;
        }

        public void Update(float dt)
        {
            _timer += dt;
            _tickTimer += dt;

            if (_tickTimer >= _tickRate)
            {
                _currentAmount += _currentAmountMod;
                _tickTimer = 0;
            }

            // Total elapsed time sets the next tick interval. Before 0.5 s there are no ticks;
            // after that it adds 1 every 0.1 s, then every 0.05 s after 1.5 s, then 2 every 0.0025
            // s after 3 s, and 8 on every call after 4.5 s. At most one tick happens per Update.
            switch (_timer)
            {
                case > 4.5f: _tickRate = 0; _currentAmountMod = 8; return;
                case > 3.0f: _tickRate = 0.0025f; _currentAmountMod = 2; return;
                case > 1.5f: _tickRate = 0.05f; return;
                case > 0.5f: _tickRate = 0.1f; return;
                default: return; 
            }

        }

        public int GetExtraAmount()
        {
            var total = _currentAmount;
            _currentAmount = 0;
            return total;
        }
    }
}

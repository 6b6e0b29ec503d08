/*
 * Gives UI elements a State whose changes, and only changes, trigger the overridable
 * OnStateUpdated hook.
 */
namespace Calratec.CandideUI
{


    public abstract class CandideUiComponent : CandideUiElement
    {
        private UiComponentState _state;

        public UiComponentState State
        {
            get => _state;
            set
            {
                // Assigning the current value again skips the hook.
                if (_state == value) return; 
                _state = value;
                OnStateUpdated();
            }
        }


        public virtual void OnStateUpdated()
        {
            //nothing
        }

    }
}

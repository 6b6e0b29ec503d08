/*
 * Wraps one Dear ImGui window whose open state is Enabled, passed by ref to ImGui.Begin so the
 * title bar's close button clears it; the optional callback draws the body only while Begin
 * reports the window visible. The subclass keeps Enabled in step with an outside flag through
 * getter and setter delegates.
 */
using System;
using ImGuiNET;

namespace Calratec.Toolkit
{
    public class ImGuiWindow
    {
        public readonly string Name;
        public readonly ImGuiWindowCreate WindowCreate;
        public bool Enabled;

        public ImGuiWindow(string name, ImGuiWindowCreate windowCreate)
        {
            Name = name;
            WindowCreate = windowCreate;
        }

        public virtual void CreateWindow()
        {
            if (ImGui.Begin(Name, ref Enabled))
            {
                WindowCreate?.Invoke();
            }
            ImGui.End();
        }
    }

    public class ImGuiWindowRefEnabled : ImGuiWindow
    {
        private readonly Func<bool> _getEnabled;
        private readonly Action<bool> _setEnabled;
        /// <summary>
        /// Enabled as it stood at the end of the previous CreateWindow call, used to tell whether
        /// something else changed it since then.
        /// </summary>
        private bool _syncedEnabled;

        public ImGuiWindowRefEnabled(string name, ImGuiWindowCreate windowCreate, Func<bool> getEnabled, Action<bool> setEnabled) : base(name, windowCreate)
        {
            _getEnabled = getEnabled;
            _setEnabled = setEnabled;
            Enabled = _getEnabled();
            _syncedEnabled = Enabled;
        }

        public override void CreateWindow()
        {
            var lastEnabled = _getEnabled();
            // A change since the last call came from outside this method, such as the control
            // panel's checkbox, so it wins over the getter's value and is pushed out through the
            // setter.
            if (Enabled != _syncedEnabled)
            {
                _setEnabled(Enabled);
                lastEnabled = Enabled;
            }
            Enabled = lastEnabled;
            if (ImGui.Begin(Name, ref Enabled))
            {
                WindowCreate?.Invoke();
            }
            ImGui.End();
            // Pushes a close-button change back out; _syncedEnabled then records this call's value
            // as the agreed one.
            if (lastEnabled != Enabled)
            {
                _setEnabled(Enabled);
            }
            _syncedEnabled = Enabled;
        }
    }
}

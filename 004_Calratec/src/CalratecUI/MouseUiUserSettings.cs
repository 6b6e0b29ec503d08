/*
 * Stores a position entry per window id in mouse_ui.json and hooks windows up to it. ApplySettings
 * creates the entry if needed. It then attaches a Closing handler that saves a user-moved position
 * together with the viewport size, and a Showed handler that places the window through
 * GetWindowPosition. A saved position is used only when the viewport size still matches and the
 * window fits inside the UI render target. Otherwise the window is placed by a formula chosen by
 * its default positioning kind.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Helpers;
using DorleZa.Shared.JsonSerialization;
using Calratec.UserSettings;
using Microsoft.Xna.Framework;
using Calratec.CandideUI;

namespace Calratec.CalratecUI
{
    public class MouseUiUserSettings : UserSettingsCategory<MouseUiUserSettings>
    {
        /// <summary>
        /// Keyed by CandideWindow.MouseSettingsId.
        /// </summary>
        public Dictionary<string, CalratecWindowSetting> WindowSettings { get; set; } = new();

        public class CalratecWindowSetting
        {
            public string Id { get; set; }

            public Dictionary<string, string> SavedParameters { get; set; } = new();

            /// <summary>
            /// System.Text.Json skips public fields unless marked, so these two fields need
            /// JsonInclude to be saved.
            /// </summary>
            [JsonInclude]
            public CandideWindowDefaultPositioning DefaultPositioning;
            
            [JsonInclude]
            public SavedWindowPositionSetting SavedWindowPositionSetting;

            /// <summary>
            /// A new entry starts with ValueSet false, so its first placement uses the default.
            /// </summary>
            public CalratecWindowSetting(string id, CandideWindowDefaultPositioning defaultPositioning)
            {
                this.Id = id;
                this.DefaultPositioning = defaultPositioning;
                this.SavedWindowPositionSetting = new SavedWindowPositionSetting();
            }
        }

        protected override string GetSettingsFilePath()
        {
            return "mouse_ui.json";
        }

        /// <summary>
        /// Returns the same window so calls can be chained. Windows with a blank id are returned
        /// with no handlers attached. For an existing entry, the stored DefaultPositioning is kept
        /// and the argument is ignored. Each call attaches another pair of handlers.
        /// </summary>
        public T ApplySettings<T>(T window, CandideWindowDefaultPositioning defaultPositioning) where T : CandideWindow
        {
            if (string.IsNullOrWhiteSpace(window.MouseSettingsId))
            {
                return window;
            }

            if (!this.WindowSettings.ContainsKey(window.MouseSettingsId))
            {
                WindowSettings[window.MouseSettingsId] = new CalratecWindowSetting(window.MouseSettingsId, defaultPositioning);
            }

            // Saves only when the user moved the window. The flag is then cleared, so a later
            // close without movement leaves the saved value untouched.
            window.Closing += (_, _) =>
            {
                if (window.UserHasMovedWindowPosition)
                {
                    this.WindowSettings[window.MouseSettingsId].SavedWindowPositionSetting.Position = new Point(window.Left, window.Top);
                    this.WindowSettings[window.MouseSettingsId].SavedWindowPositionSetting.SavedResolution = new Point(Globals.GraphicsDevice.Viewport.Width, Globals.GraphicsDevice.Viewport.Height);
                    this.WindowSettings[window.MouseSettingsId].SavedWindowPositionSetting.ValueSet = true;
                    window.UserHasMovedWindowPosition = false;
                }
            };

            window.Showed += (_, _) =>
            {
                // A null result means there is no id or no entry, and the window keeps its own
                // position.
                var position = GetWindowPosition(window);
                if (position == null)
                {
                    return;
                }
                window.Left = position.Value.X;
                window.Top = position.Value.Y;
            };

            return window;
        }

        private Point? GetWindowPosition(CandideWindow window)
        {
            if (string.IsNullOrWhiteSpace(window.MouseSettingsId))
            {
                return null;
            }

            if (!this.WindowSettings.TryGetValue(window.MouseSettingsId, out var setting))
            {
                return null;
            }

            var renderTargetWidth = UiRenderHelper.GetUiRenderTargetWidth;
            var renderTargetHeight = UiRenderHelper.GetUiRenderTargetHeight;

            var savedPosition = setting.SavedWindowPositionSetting;
            var bounds = window.BorderBounds;
            // A zero size means the window has not been laid out yet. A forced layout gives the
            // real size that the fit check and default formulas need.
            if (bounds.Width == 0 && bounds.Height == 0)
            {
                window.Desktop?.InvalidateLayout();
                window.Desktop?.UpdateLayout();
                bounds = window.BorderBounds;
            }
            // savedPosition is a copy of the struct, so clearing ValueSet below affects only this
            // call, not the stored entry.
            if (savedPosition.ValueSet)
            {
                // The resolution is checked against the viewport, but the fit check uses the UI
                // render target size. Example: a saved X of 1700 with width 300 on a 1920-wide
                // target gives 2000 > 1920, so the default is used.
                if (savedPosition.SavedResolution.X != Globals.GraphicsDevice.Viewport.Width ||
                    savedPosition.SavedResolution.Y != Globals.GraphicsDevice.Viewport.Height)
                {
                    savedPosition.ValueSet = false;
                }
                else if (savedPosition.Position.X + bounds.Width > renderTargetWidth ||
                         savedPosition.Position.Y + bounds.Height > renderTargetHeight ||
                         savedPosition.Position.X < 0 ||
                         savedPosition.Position.Y < 0)
                {
                    savedPosition.ValueSet = false;
                }

                if (savedPosition.ValueSet)
                {
                    return savedPosition.Position;
                }
            }
            
            // The scale multiplies the fixed 30 and 20 unit margins.
            var scale = CandideUiSystem.Scale;

            Point position;
            switch (setting.DefaultPositioning)
            {
                case CandideWindowDefaultPositioning.HealthBar:
                    position = new Point(0, 0);
                    position += new Point(30*scale, 20*scale);
                    break;
                case CandideWindowDefaultPositioning.NotificationWindow:
                    // Example: a 1920×1080 target, a 300×200 window and scale 2 give (1560, 440):
                    // right edge minus a 60-unit margin, centred vertically.
                    position = new Point(renderTargetWidth - bounds.Width - 30 * scale, (renderTargetHeight - bounds.Height) / 2);
                    break;
                case CandideWindowDefaultPositioning.ChatWindow:
                    position = new Point(0, renderTargetHeight - bounds.Height);
                    position += new Point(30 * scale, -20 * scale);
                    break;
                case CandideWindowDefaultPositioning.Inventory:
                    // Example: a 1920×1080 target and a 400×600 window give x = 480 − 200 = 280
                    // and y = 240 − 150 = 90, centred on the left quarter and raised by a quarter
                    // of the height.
                    position = new Point(renderTargetWidth / 4 - bounds.Width / 2, (renderTargetHeight - bounds.Height) / 2 - bounds.Height / 4);
                    break;
                case CandideWindowDefaultPositioning.TownModeSelectionWindow:
                    position = new Point(0, (renderTargetHeight - bounds.Height) / 2 - bounds.Height / 4);
                    break;
                case CandideWindowDefaultPositioning.SecondaryInventory:
                    position = new Point(renderTargetWidth * 5 / 8 - bounds.Width / 2, (renderTargetHeight - bounds.Height) / 2);
                    break;
                case CandideWindowDefaultPositioning.Equipment:
                    // The window is centred at 20/24 of the width. Example: 1920 wide and 400 wide
                    // gives 1600 − 200 = 1400.
                    position = new Point(renderTargetWidth * 20 / 24 - bounds.Width / 2, (renderTargetHeight - bounds.Height) / 2);
                    break;
                case CandideWindowDefaultPositioning.FurnitureWindow:
                    position = new Point(renderTargetWidth - bounds.Width, (renderTargetHeight - bounds.Height) / 2);
                    break;
                default:
                    // Any positioning kind without a case throws.
                    throw new ArgumentOutOfRangeException();
            }

            return position;
        }

        protected override MouseUiUserSettings CreateDefault()
        {
            var defaultSettings = new MouseUiUserSettings();
            defaultSettings.SetDefault();
            return defaultSettings;
        }

        protected override void SetDefault()
        {
            base.SetDefault();
            this.WindowSettings.Clear();
        }

        public override void Load(MouseUiUserSettings settings)
        {
            base.Load(settings);
            // Takes the loaded dictionary instance itself rather than copying its entries.
            this.WindowSettings = settings.WindowSettings;
        }

        public override MouseUiUserSettings Clone()
        {
            // The clone shares the same dictionary instance, so edits through either object show
            // in both.
            return new MouseUiUserSettings
            {
                IsDefault = this.IsDefault,
                WindowSettings = this.WindowSettings
            };
        }

        public override void ApplySettings()
        {
        }
    }

    /// <summary>
    /// ValueSet is a field and needs JsonInclude. Position and SavedResolution are properties
    /// serialized through PointJsonConverter.
    /// </summary>
    public struct SavedWindowPositionSetting
    {
        [JsonInclude]
        public bool ValueSet;
        
        [JsonConverter(typeof(PointJsonConverter))]
        public Point Position { get; set; }
        
        [JsonConverter(typeof(PointJsonConverter))]
        public Point SavedResolution { get; set; }
    }
}

/*
 * Remembers the game window position in window.json and moves the window back there on apply,
 * skipping the move when no position is stored.
 */
using DorleZa.Shared.JsonSerialization;
using Microsoft.Xna.Framework;

namespace Calratec.UserSettings;
using System.Text.Json.Serialization;

public class WindowUserSettings : UserSettingsCategory<WindowUserSettings>
{
	protected override string GetSettingsFilePath()
	{
		return "window.json";
	}

	private Point? _windowPosition;
	
	/// <summary>
	/// The nullable position is serialized through PointJsonConverter.
	/// </summary>
	[JsonConverter(typeof(PointJsonConverter))]
	public Point? WindowPosition
	{
		get
		{
			return _windowPosition;
		}
		set
		{
			// The setter drops values in creator mode, the exact point (-32000, -32000), and
			// unchanged values; Load goes through here too, so loaded positions pass the same
			// filters.
			if (Globals.CreatorMode)
			{
				return;
			}
			if(value is { X: -32000, Y: -32000 })
				return;
            
			if(value == _windowPosition)
				return;
            
			_windowPosition = value;
			HasChanges = true;
		}
	}
	
	protected override WindowUserSettings CreateDefault()
	{
		var settings = new WindowUserSettings();
		settings.SetDefault();
		return settings;
	}

	protected override void SetDefault()
	{
		base.SetDefault();
		_windowPosition = null;
	}

	public override WindowUserSettings Clone()
	{
		return new WindowUserSettings
		{
			IsDefault = IsDefault,
			_windowPosition = WindowPosition
		};
	}

	public override void Load(WindowUserSettings settings)
	{
		base.Load(settings);
		WindowPosition = settings.WindowPosition;
	}

	public override void ApplySettings()
	{
		if (WindowPosition != null)
		{
			Globals.Game.Window.Position = WindowPosition.Value;
		}
	}
}

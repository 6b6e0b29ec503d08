/*
 * Lays out a player's skills as a grid of SkillDisplay items with two columns, filled top to
 * bottom in the first column and then the second. The grid is rebuilt from scratch whenever a
 * different model is assigned or OnSkillsChanged is called.
 */
using Shared.Models.Items;
using Shared.Models.Skill;
using System.Collections.Immutable;

namespace Calratec.CandideUI.SkillsAndFavourUi;

using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using static DorleZa.Shared.Content;
using DorleZa.Shared.Graphics;
using Shared.Models.Player;
using Shared.Text;

public class SkillsUserControl : CandideGrid
{
	PlayerCharacterModel _playerCharacterModel;
	public PlayerCharacterModel PlayerCharacterModel
	{
		get => _playerCharacterModel;
		set
		{
			// This is a reference comparison, so assigning the same model object does not rebuild
			// the grid; call OnSkillsChanged directly after changing its skills.
			if (_playerCharacterModel == value) return;

			_playerCharacterModel = value;
			OnSkillsChanged();
		}
	}

	public SkillsUserControl()
	{ 
		
	}
	public void OnSkillsChanged()
	{
		this.ClearChildren();

		// Rows are half the skill count, rounded up. For example, with 5 skills there are 3 rows:
		// indices 0–2 go to column 0 and indices 3–4 to column 1. With 0 skills the loop body
		// never runs, so the zero row count is never divided by.
		var rowCount = (_playerCharacterModel.Skills.CharacterSkills.Count + 1) / 2;

		int currentIndex = 0;
		foreach (var characterSkill in _playerCharacterModel.Skills.CharacterSkills.Values)
		{

			var skillDisplay = new SkillDisplay(characterSkill)
			{
				GridRow = currentIndex %rowCount,
				GridColumn = currentIndex / rowCount,
				Margin = new(4),
				HorizontalAlignment = HorizontalAlignment.Center,
			};
			currentIndex++;

			this.AddChild(skillDisplay);
		}
	}
}

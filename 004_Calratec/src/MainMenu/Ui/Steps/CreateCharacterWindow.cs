/*
 * Builds the main-menu step that creates a new character. The left column holds the appearance and
 * profession pickers, a name box with a dice button, a softcore checkbox, and Save, Back and
 * Random buttons. The right column shows an animated preview and the chosen profession's bonuses.
 * Each picker's change event runs OnCharacterDisplayUpdate, which copies the selections into the
 * shared appearance data, reskins the preview and rebuilds the bonus list. Saving checks the name,
 * refuses an existing save file, and builds a character with every skill, the class bonuses,
 * starting gear and hot bar entries. It then writes the character and goes back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.GameModels.Managers;
using Calratec.MainMenu.Ui.Components;
using Calratec.CandideUI;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.Helpers;
using Calratec.CandideUI.Input;
using Calratec.CalratecUI.Input;
using Calratec.CandideUI.Tooltip;
using Calratec.CandideUI.Windows;
using System.Linq;
using ObteRa;
using ObteRa.Database;
using ObteRa.Helpers;
using ObteRa.Saving;
using ObteRa.ServerManagers;
using Microsoft.Xna.Framework;
using Shared.Data;
using Shared.Data.DataModels;
using Shared.Models.Items;
using Shared.Models.Player;
using Shared.Models.Skill;
using Shared.Text;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.SpacSystem;
using FontStashSharp.RichText;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;

namespace Calratec.MainMenu.Ui.Steps;

public class CreateCharacterWindow : AbstractStepsWindow
{
    private readonly CandideDisplayModelSelection _hairModel;
    private readonly CandideDisplayModelSelection _eyesModel;
    private readonly CandideDisplayModelSelection _playerClassModel;
    private readonly CandideDisplayModelSelection _playerBodyTypeModel;
    private readonly CandideVerticalStackPanel _charDetailsDisplay;
    private readonly CandideSpacDisplay _spacDisplay;

    private readonly TranslationCenteredLabel _nameLabel = new()
    {
        HorizontalAlignment = HorizontalAlignment.Center,
        Margin = new CandideThickness(0, 6)
    };

    private readonly TranslationCenteredLabel _classLabel = new()
    {
        Text = "Legionarie",
        HorizontalAlignment = HorizontalAlignment.Center
    };

    private readonly CandideVerticalStackPanel _contentPanel = new()
    {
        HorizontalAlignment = HorizontalAlignment.Stretch,
        DefaultColumnProportion = Proportion.Fill,
        Padding = new CandideThickness(6, 12, 0, 12),
        Width = 350,
        Height = 420
    };

    /// <summary>
    /// Holds the appearance choices. OnCharacterDisplayUpdate overwrites its fields after every
    /// picker change, and SaveNewCharacter uses it as the new character's Appearance.
    /// </summary>
    private readonly PlayerAppearanceData _data;

    private readonly CandideTextInputBox _characterNameInput;
    private readonly CalratecCheckboxLabel _softcoreCheckbox;
    private readonly CandideIconLabelButton _saveBtn;

    private readonly AnimationStateMachine _animationStateMachine;

    /// <summary>
    /// Seconds accumulated by Update. It is never reset and only feeds the sine that sweeps the
    /// preview's facing.
    /// </summary>
    private float _rotationTimer;

    public CreateCharacterWindow() : base(true)
    {
        StepsTitle = StringDefinitions.GetString("CreateCharacter_Title");

        // Content
        CalratecHorizontalStackPanel contentHorizStackPanel = new();
        CandideVerticalStackPanel htmlPanel = new()
        {
            Width = 180,
            DefaultColumnProportion = Proportion.Fill
        };

        // EntityInitialize is called only while the player controller has no animation state
        // machine yet.
        if (Globals.Game.PlayerController.AnimationStateMachine == null)
        {
            Globals.Game.PlayerController.EntityInitialize();
        }

        // The preview runs its own state machine on the "player_new_animations" spac, with a
        // single "idle" animation argument.
        Spac spac = SpacDataBase.GetSpacOrNull("player_new_animations");
        _animationStateMachine = new AnimationStateMachine(spac,
        [
            new SpacAnimationArguments("idle", true, 1)
        ],
        []);
        // Selects idle immediately so the display delegate below has a current state to read from
        // its first frame.
        _animationStateMachine.SetState("idle");

        // Set default appearance data
        _data = new PlayerAppearanceData();

        // The display pulls its spac and state through this delegate on demand. If the current
        // state is not a PlayerSpacState, both parts of the pair are null.
        _spacDisplay = new CandideSpacDisplay(() =>
        {
            var state = _animationStateMachine.CurrentState as PlayerSpacState;
            return (state != null ? state.Spac : null, state);
        })
        {
            Direction = 1,
            HorizontalAlignment = HorizontalAlignment.Center,
            Scale = new Vector2(2),
            LookAtMouse = true
        };

        // Starts with empty skins. PlayerSkinManager.ApplySkin fills them in
        // OnCharacterDisplayUpdate.
        _spacDisplay.Skins = new SpacSkins();

        CandideVerticalStackPanel spacPanel = new()
        {
            Margin = new CandideThickness(6),
            HorizontalAlignment = HorizontalAlignment.Stretch,
            DefaultColumnProportion = Proportion.Fill
        };

        spacPanel.AddChild(_spacDisplay);
        spacPanel.AddChild(_nameLabel);
        spacPanel.AddChild(_classLabel);

        CandideVerticalScrollViewer bonusScrollViewer = new()
        {
            Margin = new CandideThickness(6, 6, 0, 6),
            HorizontalAlignment = HorizontalAlignment.Stretch,
            MaxHeight = 226
        };

        // The right padding equals the scrollbar width, so the bonus labels do not sit under the
        // scrollbar.
        _charDetailsDisplay = new()
        {
            DefaultColumnProportion = Proportion.Fill,
            Padding = new CandideThickness(0, 0, CandideVerticalScrollViewer.ScrollbarWidth, 0)
        };

        htmlPanel.AddChild(spacPanel);

        htmlPanel.AddChild(new CandideHorizontalSeparator
        {
            HorizontalAlignment = HorizontalAlignment.Stretch
        });
        htmlPanel.AddChild(new CandideTextLabel
        {
            StringId = "CreateCharacter_Bonuses",
            HorizontalAlignment = HorizontalAlignment.Stretch,
            TextAlign = TextHorizontalAlignment.Center,
            TextStyle = CandideTextStyle.Title,
            Margin = new CandideThickness(0, 6, 0, 0)
        });

        bonusScrollViewer.SetChild(_charDetailsDisplay);

        htmlPanel.AddChild(bonusScrollViewer);

        // Each picker adds itself to _contentPanel on creation, so this call order is the
        // on-screen order. The name row, checkbox and buttons are added later and appear below.
        // Part table 0 is used for hair and 1 for eyes.
        _hairModel = CreateDisplayModelSelection(0, PlayerSkinManager.Parts[0].Values.ToList(), StringDefinitions.GetString("CreateCharacter_Hair"),
            PlayerSkinManager.GetColorsFromPalette("hair", 2, false), randomSelectedOption: true, randomSelectedColor: true);
        _eyesModel = CreateDisplayModelSelection(0, PlayerSkinManager.Parts[1].Values.ToList(), StringDefinitions.GetString("CreateCharacter_Eyes"),
            PlayerSkinManager.GetColorsFromPalette("eyes", 1, true), randomSelectedOption: true, randomSelectedColor: true);
        // Body type has two fixed options with Id 0 and 1. The name generator below treats
        // selected byte 0 as the male list and anything else as the female list. Unlike hair and
        // eyes, only the option is randomized here, not the color.
        _playerBodyTypeModel = CreateDisplayModelSelection(0, [new PlayerSkinPart { Name = StringDefinitions.GetString("CreateCharacter_Male"), Id = 0 }, new PlayerSkinPart { Name = StringDefinitions.GetString("CreateCharacter_Female"), Id = 1 }], StringDefinitions.GetString("CreateCharacter_Body"),
            PlayerSkinManager.GetColorsFromPalette("skin", 2, true), randomSelectedOption: true);
        // Lists every class in PlayerClassDataBase. CreatePlayerClassSelection always starts on a
        // random class when there is more than one.
        _playerClassModel = CreatePlayerClassSelection(0, PlayerClassDataBase.DataMap.Values.ToList(), StringDefinitions.GetString("CreateCharacter_Profession"));
        _playerClassModel.Margin = new CandideThickness(0, 12, 0, 0);

        // Control Buttons

        var backButton = new CandideIconLabelButton("arrow:left", IconFlag.Medium)
        {
            StringId = "Ui_Back",
            OnClickAction = MainMenuUi.Controller.Back
        };

        _saveBtn = new CandideIconLabelButton("save", IconFlag.Medium)
        {
            StringId = "Ui_Save",
            HorizontalAlignment = HorizontalAlignment.Center,
            OnClickAction = SaveNewCharacter,
            OnClickedSoundEvent = "event:/interface/main menu/ui_mainmenu_click"
        };

        // Character name entry

        CalratecHorizontalStackPanel nameStackPanel = new()
        {
            Margin = new CandideThickness(0, 16, 0, 16),
            HorizontalAlignment = HorizontalAlignment.Center
        };

        CandidePanel nameInputPanel = new()
        {
            Background = Color.Black,
            VerticalAlignment = VerticalAlignment.Center
        };

        _characterNameInput = new CandideTextInputBox
        {
            Padding = new CandideThickness(4, 2),
            Width = 200,
            VerticalAlignment = VerticalAlignment.Center,
            MaxLength = 32,
            HintText = StringDefinitions.GetString("CreateCharacter_Hint_EnterCharacterName"),
        };
        // Rejects an edit before it applies if it contains a character invalid in file names, any
        // '.', or a leading space. This matters because the name becomes the save file name
        // through GetCharacterSavePath and SaveFileName.
        _characterNameInput.ValueChanging += (_, valueChangeArgs) =>
        {
            if (valueChangeArgs.NewValue.IndexOfAny(Path.GetInvalidFileNameChars()) != -1 || valueChangeArgs.NewValue.IndexOf('.') != -1 || valueChangeArgs.NewValue.StartsWith(' '))
            {
                valueChangeArgs.Cancel = true;
            }
        };
        _characterNameInput.TextChanged += (_, textChangedArgs) =>
        {
            // Save stays enabled only while CheckIsInvalidWorldName accepts the text, and the
            // preview label under the model mirrors it.
            _saveBtn.Enabled = !GameSaveManager.CheckIsInvalidWorldName(textChangedArgs.NewValue);
            _nameLabel.Text = textChangedArgs.NewValue;
        };

        // Must come after _playerBodyTypeModel exists, because the random starting body type
        // decides which name list is drawn from. Random.Next(0, Length) excludes Length, so the
        // index stays inside a non-empty array. The entry is looked up through StringDefinitions.
        _characterNameInput.Text = StringDefinitions.GetString(_playerBodyTypeModel.GetSelectedByte() == 0
            ? CitizenNameServerManager.MaleNames[Globals.Random.Next(0, CitizenNameServerManager.MaleNames.Length)]
            : CitizenNameServerManager.FemaleNames[Globals.Random.Next(0, CitizenNameServerManager.FemaleNames.Length)]);

        nameStackPanel.AddChild(new CandideTextLabel
        {
            StringId = "CreateCharacter_NameField",
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new CandideThickness(0, 0, 4, 0),
            HorizontalAlignment = HorizontalAlignment.Center
        });

        nameInputPanel.AddChild(_characterNameInput);

        nameStackPanel.AddChild(nameInputPanel);
        nameStackPanel.AddChild(new CandideIconButton(
            "dice",
            IconFlag.Small)
        {
            Margin = new CandideThickness(6, 0, 0, 0),
            Enabled = true,
            OnClickAction = () =>
            {
                // Same draw as at construction, but it re-reads the body type currently selected.
                _characterNameInput.Text = StringDefinitions.GetString(_playerBodyTypeModel.GetSelectedByte() == 0
                    ? CitizenNameServerManager.MaleNames[Globals.Random.Next(0, CitizenNameServerManager.MaleNames.Length)]
                    : CitizenNameServerManager.FemaleNames[Globals.Random.Next(0, CitizenNameServerManager.FemaleNames.Length)]);
            },
            OnClickedSoundEvent = "event:/interface/main menu/ui_mainmenu_click"
        });


        _contentPanel.AddChild(nameStackPanel);

        // At save time, a checked box becomes Difficulty.Softcore and an unchecked one
        // Difficulty.Normal.
        _softcoreCheckbox = new CalratecCheckboxLabel(CheckboxType.Medium)
        {
            Text = StringDefinitions.GetString("CreateCharacter_Softcore"),
            HorizontalAlignment = HorizontalAlignment.Center,
            Margin = new CandideThickness(0, 0, 0, 16),
            GetTooltipContent = () => [
                new CandideTextLabel
                {
                    Wrap = true,
                    StringId = "CreateCharacter_Softcore_Description"
                }
            ]
        };

        _contentPanel.AddChild(_softcoreCheckbox);

        contentHorizStackPanel.AddChild(_contentPanel);

        contentHorizStackPanel.AddChild(new CandideVerticalSeparator()
        {
            Thickness = 2,
            Padding = new CandideThickness(6, 0)
        });

        contentHorizStackPanel.AddChild(htmlPanel);

        MainPanel.AddChild(contentHorizStackPanel);

        MainPanel.AddChild(new CandideHorizontalSeparator()
        {
            Thickness = 2,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Padding = new CandideThickness(0, 6),
            DecorationType = HorizontalDecorationType.Large
        });

        CandidePanel buttonsPanel = new()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch
        };

        buttonsPanel.AddChild(_saveBtn);
        buttonsPanel.AddChild(backButton);
        buttonsPanel.AddChild(new CandideIconLabelButton("dice", IconFlag.Medium, 60)
        {
            HorizontalAlignment = HorizontalAlignment.Right,
            StringId = "Ui_Random",
            OnClickAction = () =>
            {
                // Rerolls the four pickers but not the name, so the body type can change while the
                // name came from the other list.
                _hairModel.SetRandom();
                _eyesModel.SetRandom();
                _playerBodyTypeModel.SetRandom();
                _playerClassModel.SetRandom();
            },
            OnClickedSoundEvent = "event:/interface/main menu/ui_mainmenu_click"
        });

        _contentPanel.AddChild(buttonsPanel);

        // Syncs _data, the class label, the skins and the bonus list with the randomly chosen
        // starting selections before any picker event has fired.
        OnCharacterDisplayUpdate();
    }

    /// <summary>
    /// Starts at a random index in [0, Count) only when randomSelectedOption is set and there are
    /// at least two options; otherwise it starts at 0. With 4 options the start is 0 to 3; with 1
    /// option it is always 0. The component is appended to _contentPanel, so calling order fixes
    /// the layout.
    /// </summary>
    private CandideDisplayModelSelection CreateDisplayModelSelection(int i, List<PlayerSkinPart> optionsList, string name, Dictionary<int, Color> colorIndices = null, bool randomSelectedOption = false, bool randomSelectedColor = false)
    {
        CandideDisplayModelSelection component = new(randomSelectedOption && optionsList.Count > 1 ? Globals.ParticleRandom.Next(optionsList.Count) : 0, optionsList, name, colorIndices, randomSelectedColor)
        {
            HorizontalAlignment = HorizontalAlignment.Center
        };
        component.OnValueChanged += (sender, part) =>
        {
            OnCharacterDisplayUpdate();
        };
        _contentPanel.AddChild(component);
        return component;
    }

    private CandideDisplayModelSelection CreatePlayerClassSelection(int i, List<PlayerClassModel> optionsList, string name)
    {
        // Always randomizes the starting class when more than one exists, and listens to
        // OnClassValueChanged rather than OnValueChanged.
        CandideDisplayModelSelection component = new(optionsList.Count > 1 ? Globals.ParticleRandom.Next(optionsList.Count) : 0, optionsList, name)
        {
            HorizontalAlignment = HorizontalAlignment.Center
        };
        component.OnClassValueChanged += (sender, part) =>
        {
            OnCharacterDisplayUpdate();
        };
        _contentPanel.AddChild(component);
        return component;
    }

    private void SaveNewCharacter()
    {
        var playerClass = _playerClassModel.SelectedClass;
        string charName = _characterNameInput.Text;

        // Check for invalid names
        if (string.IsNullOrWhiteSpace(charName) || charName.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
        {
            // Covers empty, whitespace-only and invalid-character names. A '.' is not rechecked
            // here because the input box already blocks it.
            OnCharacterSaveError(StringDefinitions.GetString("CreateCharacter_ErrorName"));
            return;
        }

        // The path is derived from the name alone, so an existing file for that name stops the
        // save instead of overwriting it.
        var characterSavePath = CharacterSaveManager.GetCharacterSavePath(charName);
        if (File.Exists(characterSavePath.SaveFilePath))
        {
            OnCharacterSaveError(StringDefinitions.GetString("CreateCharacter_ErrorNameExists"));
            return;
        }

        // Every new character gets fresh GUIDs for its entity and for each of its three
        // inventories.
        PlayerCharacterModel characterModel = new()
        {
            Name = charName,
            CreatedDateTime = DateTime.Now,
            Appearance = _data,
            EntityId = Guid.NewGuid(),
            CharacterInventoryModel = new CharacterInventoryModel
            {
                InventoryId = Guid.NewGuid(),
                EquipmentInventoryId = Guid.NewGuid(),
                SecondaryEquipmentInventoryId = Guid.NewGuid()
            },
            Skills = new Skills(),
            Difficulty = _softcoreCheckbox.Checkbox.IsToggledOn ? Difficulty.Softcore : Difficulty.Normal
        };

        // Creates an entry for every known skill first, so the indexer writes below find their
        // keys. BonusSkill and every SkillBonuses id must be among these skills, or the indexer
        // throws.
        foreach (SkillData skillData in SkillsDataBase.GetAllSkills())
        {
            characterModel.Skills.CharacterSkills.Add(skillData.Id, new CharacterSkill(skillData.Id));
        }

        // Level 5 matches the "5" shown in the bonus list. SkillBonuses is applied afterwards, so
        // an entry there for the same skill replaces this 5.
        characterModel.Skills.CharacterSkills[playerClass.BonusSkill].Level = 5;

        if (playerClass.SkillBonuses != null)
        {
            foreach ((string skillId, int level) in playerClass.SkillBonuses)
            {
                characterModel.Skills.CharacterSkills[skillId].Level = level;
            }
        }

        // Favour points are only overwritten when the class defines a starting value.
        if (playerClass.StartingFavourPoints.HasValue)
        {
            characterModel.Skills.CurrentFavourPoints = playerClass.StartingFavourPoints.Value;
        }

        // All slots start null, which TryEquipItem and AddItemToInventory both treat as empty. The
        // bag has 36 slots.
        ItemInstanceModel[] secondaryEquipment = new ItemInstanceModel[SecondaryEquipmentSimpleInventoryHelper.SecondaryEquipmentSlotsCount];
        ItemInstanceModel[] equipment = new ItemInstanceModel[EquipmentSimpleInventoryHelper.EquipmentSlotsCount];
        ItemInstanceModel[] playerInventory = new ItemInstanceModel[36];

        var saveData = new PlayerCharacterSaveModel
        {
            SaveFileName = charName,
            CharacterModel = characterModel,
            Equipment = equipment,
            Inventory = playerInventory,
            SecondaryEquipment = secondaryEquipment,
            Money = 0
        };

        // Adding Starting Gear

        foreach (string startingClothesId in playerClass.StartingClothes)
        {
            // Clothes are placed before the starting inventory, so they claim matching equipment
            // slots first. Anything that cannot be equipped goes to the bag.
            if (!TryEquipItem(startingClothesId, 1, equipment))
            {
                AddItemToInventory(startingClothesId, 1, playerInventory);
            }
        }

        // Adding Inventory

        var startingInventory = playerClass.StartingInventory;
        foreach (ItemAmount item in startingInventory)
        {
            if (!TryEquipItem(item.ItemId, item.Amount, equipment))
            {
                AddItemToInventory(item.ItemId, item.Amount, playerInventory);
            }
        }

        // A second pass adds one hot bar entry per HotBarUsable item id. The Exists check prevents
        // a second entry when the same item is listed twice, and unknown ids are skipped.
        foreach (ItemAmount item in startingInventory)
        {
            ItemData itemData = ItemDataBase.GetItemDataOrNull(item.ItemId);
            if (itemData != null && itemData.Usable is { Type: UsableItem.UsableType.HotBarUsable } && !saveData.SavedHotBar.Exists(other => other?.Id == itemData.Id))
            {
                saveData.SavedHotBar.Add(new HotBarSaveModel
                {
                    Id = itemData.Id,
                    Type = HotBarSlotType.Item
                });
            }
        }

        // Blocks until the save finishes. An exception from waiting is swallowed here, and the
        // outcome is read from IsFaulted.
        var saveTask = CharacterSaveManager.SaveCharacterData(saveData);
        try
        {
            saveTask.GetAwaiter().GetResult();
        }
        catch (Exception)
        {
            // The failure is reported through IsFaulted below.
        }

        if (saveTask.IsFaulted)
        {
            OnCharacterSaveError(null);
        }

        // Also reached after a faulted save, once the error modal has been requested.
        MainMenuUi.Controller.Back();
    }

    /// <summary>
    /// Returns false for unknown ids and for items without Equippable data. Otherwise it puts the
    /// whole stack into the first empty slot whose slot type equals the item's EquipmentType. With
    /// two items of one type and a single slot of that type, the first is equipped and the second
    /// returns false and goes to the bag.
    /// </summary>
    private static bool TryEquipItem(string itemId, int itemAmount, ItemInstanceModel[] equipment)
    {
        var itemData = ItemDataBase.GetItemDataOrNull(itemId);

        if (itemData == null)
        {
            return false;
        }

        var equippableItem = itemData.Equippable;

        if (equippableItem == null)
        {
            return false;
        }

        for (int i = 0; i < equipment.Length; i++)
        {
            if (EquipmentSimpleInventoryHelper.EquipmentSlotType[i] == equippableItem.EquipmentType && equipment[i] == null)
            {
                equipment[i] = new ItemInstanceModel(itemId)
                {
                    StackCount = itemAmount,
                    Id = Guid.NewGuid()
                };

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Puts the whole stack into the first null slot and stops. If none of the slots is null,
    /// nothing is added.
    /// </summary>
    private static void AddItemToInventory(string itemId, int itemAmount, ItemInstanceModel[] inventory)
    {
        for (int i = 0; i < inventory.Length; i++)
        {
            if (inventory[i] == null)
            {
                inventory[i] = new ItemInstanceModel(itemId)
                {
                    StackCount = itemAmount,
                    Id = Guid.NewGuid()
                };

                break;
            }
        }
    }

    /// <summary>
    /// Copies each picker's selected byte and palette index into _data, then redraws everything
    /// that depends on the class. It is run once at construction and again from every picker change
    /// event.
    /// </summary>
    private void OnCharacterDisplayUpdate()
    {
        _data.Hair = _hairModel.GetSelectedByte();
        _data.HairColor = _hairModel.SelectedPaletteIndex;

        _data.Eyes = _eyesModel.GetSelectedByte();
        _data.EyeColor = _eyesModel.SelectedPaletteIndex;

        _data.BodyType = _playerBodyTypeModel.GetSelectedByte();
        _data.BodyColor = _playerBodyTypeModel.SelectedPaletteIndex;

        _data.Class = _playerClassModel.GetSelectedByte();

        var playerClass = _playerClassModel.SelectedClass;

        // Uses the translated class name in upper case.
        _classLabel.Text = playerClass.DisplayName.GetTranslation().ToUpper();

        // Passes the class's starting clothes, so the preview wears the gear the character will
        // start with.
        PlayerSkinManager.ApplySkin(_spacDisplay.Skins, _data, playerClass.StartingClothes);

        // The list is rebuilt from scratch on every change, so entries from a previously chosen
        // class never remain.
        _charDetailsDisplay.ClearChildren();

        // The OrMissing lookups let unknown skill and item ids still produce a row instead of
        // failing.
        SkillData skillData = SkillsDataBase.GetSkillOrMissing(playerClass.BonusSkill);
        _charDetailsDisplay.AddChild(new TranslationCenteredTextLayout
        {
            Text = StringDefinitions.GetFormatString("CreateCharacter_SkillBonus", 5.ToString(), skillData.Name.GetTranslation()),
            Margin = new CandideThickness(0, 0, 0, 3)
        });

        foreach (string startingClothesId in playerClass.StartingClothes)
        {
            var itemData = ItemDataBase.GetItemDataOrMissing(startingClothesId);
            _charDetailsDisplay.AddChild(new TranslationCenteredIconLabel(IconFlag.Small, 140)
            {
                Icon = itemData.Icon,
                StringId = itemData.Name,
                GetTooltipContent = () => CandideTooltipHelper.BuildItemTooltipContent(itemData, tutorialContext: ItemTutorialContext.None)
            });
        }

        foreach (var startingItemData in playerClass.StartingInventory)
        {
            var itemData = ItemDataBase.GetItemDataOrMissing(startingItemData.ItemId);
            // An amount of 1 shows the plain translated name. Any other amount, such as 3, goes
            // through the CreateCharacter_ItemBonus format with "3" and the name.
            string labelText = startingItemData.Amount == 1 ? itemData.Name.GetTranslation() : StringDefinitions.GetFormatString("CreateCharacter_ItemBonus", startingItemData.Amount.ToString(), itemData.Name.GetTranslation());
            _charDetailsDisplay.AddChild(new TranslationCenteredIconLabel(IconFlag.Small, 140)
            {
                Icon = itemData.Icon,
                Text = labelText,
                GetTooltipContent = () => CandideTooltipHelper.BuildItemTooltipContent(itemData, tutorialContext: ItemTutorialContext.None)
            });
        }
    }

    private void OnCharacterSaveError(string msg)
    {
        // A null message means the save itself failed and is shown as the generic
        // CreateCharacter_Error text. Callers with a specific reason pass it in.
        if (msg == null)
        {
            CandideModalWindow.ShowErrorModal(Desktop, StringDefinitions.GetString("CreateCharacter_Error"));
        }
        else
        {
            CandideModalWindow.ShowErrorModal(Desktop, msg);
        }
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
        float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
        _rotationTimer += elapsed;

        var nTotalDuration = 10.0f;
        // The phase 2π·t/10 completes one sine cycle every 10 seconds. At t = 2.5 s the sine is 1
        // and at t = 7.5 s it is -1. The value passes through the helpers with the bounds -1..1
        // and then 0.66..1.33, and the result is turned into the display's integer Direction.
        _spacDisplay.Direction = CandideMathHelper.InterpolateBetween(CandideMathHelper.From0To1Between(MathF.Sin((_rotationTimer * MathF.PI * 2 / nTotalDuration)), -1, 1), 0.66f, 1.33f).DirectionTo8IntDirection();
        // Advances the preview's own state machine by the same elapsed seconds used for the
        // rotation.
        _animationStateMachine.Update(null, elapsed);
    }
}

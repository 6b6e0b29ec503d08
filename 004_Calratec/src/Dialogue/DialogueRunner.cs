/*
 * Runs a Yarn dialogue for one dialogue context. Each presented line becomes a CandideDialogue
 * whose gradual reveal is advanced by Update, and actor, text and visible-character changes are
 * published through events. Continue either lets the current CandideDialogue handle the press or
 * advances Yarn. Script commands are split with DialogueRunnerHelper.SplitCommandText and
 * dispatched in HandleCommand to methods that register actors, send citizen, entity, script and
 * quest messages, or open UI windows; most of them call Continue when they succeed. While options
 * are shown, IsWaitingForOptions blocks Continue until SetSelectedOption or ForceEnterNode clears
 * it, and context data is looked up again from DialogueManager on every access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorleZa.Shared;
using DorleZa.Shared.Helpers;
using Calratec.CandideUI;
using Calratec.CandideUI.Tutorial;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Citizens;
using Calratec.GameModels.Services;
using Calratec.PlayerMode;
using Calratec.Scripts;
using Calratec.Toolkit;
using Calratec.UserSettings;
using ObteRa.Models.Citizen;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Citizens;
using ObteRa.MessageModels.Quests;
using Shared;
using Shared.Data;
using Shared.Entity;
using Shared.Models.Citizens;
using Shared.Models.Quests;
using Shared.Text;
using Yarn;

namespace Calratec.Dialogue
{
    public class DialogueRunner : MinimalDialogueRunner
    {
        /// <summary>
        /// Set from the line's "lastline" metadata tag, so Update calls Continue by itself once the
        /// reveal is ready. It is reset before that call so the automatic continue happens only
        /// once per line.
        /// </summary>
        private bool _isLastLine;
        /// <summary>
        /// Set by Continue and cleared when a new line arrives, so IsWaitingForInput reads false
        /// from the moment the player continues until the next line is presented.
        /// </summary>
        private bool _isLineDone;

        public event EventHandler<DialogueActor> CurrentActorChanged;

        /// <summary>
        /// Keyed by actor id and filled by the Actor and Citizen commands. Each presented line
        /// looks up its character name here.
        /// </summary>
        private readonly Dictionary<string, DialogueActor> _currentActors;
        /// <summary>
        /// Null when the current line has no character name or names an actor that was never
        /// registered.
        /// </summary>
        private DialogueActor _currentActor;

        /// <summary>
        /// Replaced for every presented line and null until the first one. Update, Continue and
        /// InstantText all check it before use.
        /// </summary>
        private Calratec.Scripts.CandideDialogue _dialogue;

        public event EventHandler<string> TextChanged;


        public event EventHandler<int> VisibleCharactersChanged;
        public event EventHandler<Guid?> DisplayCitizen;

        /// <summary>
        /// Reveal speed handed to every CandideDialogue this runner creates. Nothing here changes
        /// it after construction.
        /// </summary>
        private int _characterSpeed = 30;

        /// <summary>
        /// True from OptionsNeedPresentation until SetSelectedOption or ForceEnterNode resets it.
        /// While true, both Continue and the CandideDialogue's InvokeContinue handler return
        /// without advancing.
        /// </summary>
        public bool IsWaitingForOptions { get; private set; }

        /// <summary>
        /// False once the current line has been continued. Otherwise it is true only when a line
        /// exists, the runner is running, and the CandideDialogue is either waiting for input or
        /// fully ready.
        /// </summary>
        public bool IsWaitingForInput
        {
            get
            {
                if (_isLineDone)
                {
                    return false;
                }

                return _dialogue != null && (_dialogue.IsWaitingForInput || _dialogue.IsReady()) && IsRunning;
            }
        }

        private int _currentVisibleCharacters;
        /// <summary>
        /// The setter raises VisibleCharactersChanged only on a real change, so Update can assign
        /// it every frame without repeating events.
        /// </summary>
        public int CurrentVisibleCharacters
        {
            get => _currentVisibleCharacters;
            set
            {
                if (_currentVisibleCharacters == value)
                {
                    return;
                }

                _currentVisibleCharacters = value;
                VisibleCharactersChanged?.Invoke(this, _currentVisibleCharacters);
            }
        }

        /// <summary>
        /// The base receives the project and the context id that _dialogueContext later resolves.
        /// The handlers below react to each line and to each set of options.
        /// </summary>
        public DialogueRunner(Guid dialogueContextId, YarnProject project) : base(project, dialogueContextId)
        {
            _currentActors = new Dictionary<string, DialogueActor>();

            // For every line, the handler resolves the speaker, builds a fresh CandideDialogue
            // from the text without the character name, and publishes the text and the initial
            // visible count.
            LineNeedsPresentation += (sender,line) =>
            {
                _isLastLine = line.Metadata.Contains("lastline");
                _isLineDone = false;
                var currentActorName = line.CharacterName;

                if (!string.IsNullOrEmpty(currentActorName))
                {
                    // CurrentActorChanged fires only when the speaker id differs from the current
                    // actor, so consecutive lines by the same speaker raise no event.
                    if (_currentActor is null || _currentActor.Id != currentActorName)
                    {
                        // For an unregistered name, a warning is logged and TryGetValue leaves
                        // newActor null, so listeners receive a null actor.
                        if (!_currentActors.TryGetValue(currentActorName, out var newActor))
                        {
                            WarningHelper.Warning($"{nameof(DialogueRunner)}: The Line needing presentation has Character Name defined but the Actor has not been defined yet in the .yarn file.");
                        }

                        _currentActor = newActor;
                        CurrentActorChanged?.Invoke(this, _currentActor);
                    }
                }
                else
                {
                    // A line without a character name clears the actor, and the event fires even
                    // if the actor was already null.
                    _currentActor = null;
                    CurrentActorChanged?.Invoke(this, _currentActor);
                }

                _dialogue = new CandideDialogue(_characterSpeed, line.TextWithoutCharacterName.Text);
                // The CandideDialogue's own continue request calls base.Continue directly,
                // bypassing the override below, so _isLineDone is not set on that path. The
                // request is ignored while options are pending.
                _dialogue.InvokeContinue += (o, args) =>
                {
                    if(IsWaitingForOptions)
                        return;

                    base.Continue();
                };
                _dialogue.ConvertText();
                TextChanged?.Invoke(this, _dialogue.TextWithoutCommands);
                // This raises the event directly instead of going through the property, so the
                // stored count is not refreshed here; the next Update assignment refreshes it.
                VisibleCharactersChanged?.Invoke(this, _dialogue.GetVisibleCharacters());
            };

            OptionsNeedPresentation += (sender, options) =>
            {
                // Cleared again in SetSelectedOption, or when ForceEnterNode stops
                // the dialogue.
                IsWaitingForOptions = true;
            };
        }

        /// <summary>
        /// Advances the current line's reveal by dt, publishes the visible count, and performs the
        /// automatic continue for lines tagged "lastline".
        /// </summary>
        public void Update(double dt)
        {
            if (_dialogue == null)
                return;

            // dt is this method's own copy, so any change CandideDialogue makes through the ref
            // stays local.
            _dialogue.Update(ref dt);
            CurrentVisibleCharacters = _dialogue.GetVisibleCharacters();

            // Example: for a line tagged "lastline", once IsReady turns true, the flag is cleared
            // first and Continue runs once, moving on without input.
            if (_dialogue.IsReady() && _isLastLine)
            {
                _isLastLine = false;
                Continue();
            }
        }

        /// <summary>
        /// Marks the line as done and does nothing more while options are pending. With no line, or
        /// with a line that is ready, Yarn advances at once. Otherwise the CandideDialogue gets the
        /// press first.
        /// </summary>
        public override void Continue()
        {
            _isLineDone = true;

            if (IsWaitingForOptions)
                return;

            if (_dialogue == null || _dialogue.IsReady())
            {
                base.Continue();

                return;
            }

            // A true result from the CandideDialogue keeps Yarn on the current line; only a false
            // result advances it.
            if (_dialogue != null && !_dialogue.Continue())
            {
                base.Continue();
            }
        }

        /// <summary>
        /// The flag is cleared before the base call, so anything the choice triggers sees the
        /// options as resolved.
        /// </summary>
        public override void SetSelectedOption(int optionIndex, string debugTextId)
        {
            IsWaitingForOptions = false;
            base.SetSelectedOption(optionIndex, debugTextId);
        }

        // Default Commands:
        // - "actor" (Actor ActorData [ActorImage] [Frame]) Creates an actor that can be used inside the .yarn script to display text with the corresponding data.

        public void Actor(string[] args)
        {
            // args[0] is the command name, so args[1] is required; with only the name, indexing
            // throws. Example: "Actor Guard null 3" gives key Guard, image null, frame 3 and no
            // title.
            var key = args[1];
            string image = null;
            var frame = 0;

            if (args.Length == 2)
            {
                image = null;
            }
            else
            {
                image = args[2];

                if (string.IsNullOrWhiteSpace(image) || image == "null")
                {
                    image = null;
                }
            }

            if (args.Length > 3)
            {
                frame = args[3].ParseInt(0);

                WarningHelper.Warning("Actor: Failed to parse the frame argument. Defaulting to frame 0");
            }

            string titleKey = null;
            if (args.Length > 4)
            {
                titleKey = args[4];
            }

            // An existing actor is updated in place, so a reference already held as _currentActor,
            // or by listeners, reflects the new data.
            if (_currentActors.ContainsKey(key))
            {
                _currentActors[key].Frame = frame;
                _currentActors[key].Title = titleKey;
                _currentActors[key].SpriteSheetPath = image;
                _currentActors[key].DisplayName = StringDefinitions.GetString(key);
            }

            else
                _currentActors.TryAdd(key,
                    new DialogueActor(image, frame, key, titleKey == null ? null : StringDefinitions.GetString(titleKey), StringDefinitions.GetString(key)));

            // The script moves past the command only after the actor is registered.
            Continue();
        }

        public void ActorTypeWriter(string[] args)
        {
        }


        /// <summary>
        /// Picks a display name for the context's citizen. It checks the wild citizens first, then
        /// the active citizens, and falls back to the literal "Citizen". It then resets or creates
        /// the "Citizen" actor without image or title and raises DisplayCitizen.
        /// </summary>
        private void Citizen(string[] args)
        {
            StringId citizenNameId;

            if (_dialogueContext.CurrentCitizenId.HasValue)
            {
                if (GameState.TryGetWildCitizen(_dialogueContext.CurrentCitizenId.Value, true, out var wildCitizen))
                {
                    citizenNameId = wildCitizen.Name;
                }
                else if (GameState.TryGetActiveCitizen(_dialogueContext.CurrentCitizenId.Value, out var citizen))
                {
                    citizenNameId = citizen.Model.Name;
                }
                else
                {
                    // The string literal is converted to a StringId, the same fallback used when
                    // no citizen id is set.
                    citizenNameId = "Citizen";
                }
            }
            else
            {
                citizenNameId = "Citizen";
            }

            // The key "Citizen" lets yarn lines whose character name is Citizen resolve to this
            // actor.
            if (_currentActors.ContainsKey("Citizen"))
            {
                _currentActors["Citizen"].Frame = 0;
                _currentActors["Citizen"].Title = null;
                _currentActors["Citizen"].SpriteSheetPath = null;
                _currentActors["Citizen"].DisplayName = citizenNameId.GetTranslation();
            }
            else
            {
                _currentActors.TryAdd("Citizen", new DialogueActor(null, 0, "Citizen", null, citizenNameId.GetTranslation()));
            }

            // Receives the context's citizen id, which is null when none is set.
            DisplayCitizen?.Invoke(this, _dialogueContext.CurrentCitizenId);

            Continue();
        }


        /// <summary>
        /// Checks the aura id against CitizenAuraDatabase and then sends the apply message for the
        /// context's citizen. An unknown aura returns without continuing, while a missing citizen
        /// id only warns and still continues.
        /// </summary>
        public void GiveCurrentCitizenAura(string[] args)
        {
            if (_dialogueContext.CurrentCitizenId.HasValue)
            {
                // The aura id comes from args[1], so the command needs at least one argument.
                var auraId = args[1];

                if (!CitizenAuraDatabase.DataMap.ContainsKey(auraId))
                {
                    WarningHelper.Warning($"Dialogue command {nameof(GiveCurrentCitizenAura)} was used but the aura with ID: {auraId} doesn't exist in the Database");
                    return;
                }

                var message = new ApplyCitizenAuraMessage() { AuraId = auraId, CitizenId = _dialogueContext.CurrentCitizenId.Value };
                CitizenService.SendApplyCitizenAura(message);
            }
            else
            {
                WarningHelper.Warning($"Dialogue command GiveCurrentCitizenAura was used but no citizen ID is set on the dialogue context");
            }
            Continue();
        }

        /// <summary>
        /// Requires a citizen id, an entity id and an entity still present in GameState before
        /// sending the message. Unlike most commands here, it never calls Continue itself.
        /// </summary>
        public void SendCitizenToTown(string[] args)
        {
            if (_dialogueContext.CurrentCitizenId.HasValue)
            {
                if (!_dialogueContext.EntityId.HasValue)
                {
                    WarningHelper.Warning($"Dialogue command SendCitizenToTown was used but no entity ID is set on the dialogue context");
                    return;
                }

                if (!GameState.Entities.ContainsKey(_dialogueContext.EntityId.Value))
                {
                    WarningHelper.Warning($"Dialogue command SendCitizenToTown was used but the given Entity ID no longer exists in the GameState");
                    return;
                }

                var message = new SendWildCitizenToClosestTownMessage()
                {
                    EntityId = _dialogueContext.EntityId.Value,
                    WildCitizenId = _dialogueContext.CurrentCitizenId.Value
                };
                CitizenService.SendWildCitizenToClosestTown(message);
                
            }
            else
            {
                WarningHelper.Warning($"Dialogue command SendCitizenToTown was used but no citizen ID is set on the dialogue context");
            }
        }

        /// <summary>
        /// Requires a citizen id, an entity id, an active citizen and an active standard mode. It
        /// opens the gift window, and the callback jumps to a GiftResult_ node matching the
        /// outcome. Continue is not called here.
        /// </summary>
        public void GiveCitizenGift(string[] args)
        {
            if (_dialogueContext.CurrentCitizenId.HasValue)
            {
                if (!_dialogueContext.EntityId.HasValue)
                {
                    WarningHelper.Warning($"Dialogue command GiveCitizenGift was used but no entity ID is set on the dialogue context");
                    return;
                }

                if (!GameState.TryGetActiveCitizen(_dialogueContext.CurrentCitizenId.Value, out var citizen))
                {
                    WarningHelper.Warning($@"Dialogue command {nameof(GiveCitizenGift)} was used but the active citizen ID {_dialogueContext.CurrentCitizenId.Value} was not found in the game state");
                    return;
                }

                if (!StandardModeManager.Instance.Active)
                {
                    WarningHelper.Warning($"Dialogue command GiveCitizenGift was used but for some reason we were not in the {nameof(StandardModeManager)}. Aborting");
                    return;
                }

                PlayerUi.ShowGiveCitizenGift(StandardModeManager.Instance.CandideDesktop, citizen, result =>
                {
                    switch (result)
                    {
                        case CitizenGiftResult.Good:
                            ForceEnterNode("GiftResult_Good");
                            break;
                        case CitizenGiftResult.Ok:
                            ForceEnterNode("GiftResult_Ok");
                            break;
                        case CitizenGiftResult.Bad:
                            ForceEnterNode("GiftResult_Bad");
                            break;
                        case CitizenGiftResult.Cancelled:
                            ForceEnterNode("GiftResult_Cancelled");
                            break;
                        // Any result outside the four handled values throws.
                        default:
                            throw new ArgumentOutOfRangeException(nameof(result), result, null);
                    }
                });
            }
            else
            {
                WarningHelper.Warning($"Dialogue command GiveCitizenGift was used but no citizen ID is set on the dialogue context");
            }
        }

        /// <summary>
        /// Requests a Kill removal of the context entity after confirming the entity is still in
        /// GameState. Continue is not called here.
        /// </summary>
        public void KillEntity(string[] args)
        {
            if (!_dialogueContext.EntityId.HasValue)
            {
                WarningHelper.Warning($"KillEntity: DialogueContext doesn't have {nameof(_dialogueContext.EntityId)} set.");
                return;
            }

            if (!GameState.Entities.TryGetValue(_dialogueContext.EntityId.Value, out var _))
            {
                WarningHelper.Warning($"KillEntity: DialogueContext's {nameof(_dialogueContext.EntityId)} doesn't exist in the GameState");
                return;
            }

            EntityService.SendRequestRemoveEntity(_dialogueContext.EntityId.Value, new EntityRemoveInfo(){RemoveType = EntityRemoveType.Kill});
        }


        /// <summary>
        /// Sends args[1] as the script id. GuidArg1 carries the context's entity id and is null
        /// when the context has none.
        /// </summary>
        public void RunServerScript(string[] args)
        {
            if (args.Length <= 1)
            {
                WarningHelper.Warning($"<<RunServerScript>> Expected 1 argument for scriptId but received 0");
                return;
            }

            ServerScriptsService.Send_RunServerScript(new RunServerScriptMessage(){ServerScriptId = args[1]
            , GuidArg1 = _dialogueContext.EntityId
            });

            Continue();
        }

        /// <summary>
        /// Enum.TryParse matches enum names case-sensitively and also accepts numeric strings.
        /// Continue runs before the tutorial is recorded as done in the settings and before the
        /// journal window opens.
        /// </summary>
        public void OpenTutorial(string[] args)
        {
            if (args.Length <= 1)
            {
                WarningHelper.Warning($"<<OpenTutorial>> Expected 1 argument for tutorial but received 0");
                return;
            }

            var tutorialString = args[1];
            if (!Enum.TryParse<Tutorials>(tutorialString, out var tutorial))
            {
                WarningHelper.Warning($"<<OpenTutorial>> Could not parse the argument to a corresponding {nameof(Tutorials)} enum");
                return;
            }

            Continue();
            if (!GameUserSettings.TutorialUserSettings.ExploredTutorialSteps.ContainsKey(tutorial))
            {
                GameUserSettings.TutorialUserSettings.SetTutorialDone(tutorial);
            }

            PlayerUi.ShowTutorialJournalWindow(tutorial);
        }

        /// <summary>
        /// The quest must exist in QuestsDataBase. A non-Npc quest throws instead of warning.
        /// </summary>
        public void StartNpcQuest(string[] args)
        {
            if (args.Length <= 1)
            {
                WarningHelper.Warning($"<<StartNpcQuest>> Expected 1 argument for tutorial but received 0");
                return;
            }

            var questId = args[1];

            var quest = QuestsDataBase.GetQuestOrNull(questId);
            if (quest == null)
            {
                WarningHelper.Warning($"<<{nameof(StartNpcQuest)}>> Quest ID '{questId}' doesn't exist in the database");
                return;
            }

            if (quest.QuestType != QuestType.Npc)
            {
                throw new IxbelioDevelopmentException($"Haven't properly handled quest types which ARE NOT set to {nameof(QuestType.Npc)} for yarn command {nameof(StartNpcQuest)}");
            }

            QuestsService.Send_TryAddNpcQuest(new TryAddNpcQuestMessage() {  QuestId = questId});
            Continue();
        }

        // <<HandInItem "noun_quest_nanofabricator" CitizenChip_Worker 20 False>>
        public void HandInItem(string[] args)
        {
            // Four arguments plus the command name means args.Length must be at least 5. For the
            // example above, the quest is noun_quest_nanofabricator, the item is
            // CitizenChip_Worker, the amount is 20, and tryHandInQuest is false; bool.TryParse
            // ignores case.
            const int amountOfParamsExpected = 4;
            if (args.Length <= amountOfParamsExpected)
            {
                WarningHelper.Warning($"<<{nameof(HandInItem)}>> Expected {amountOfParamsExpected} arguments but received {args.Length - 1}");
                return;
            }

            var questId = args[1];
            var quest = QuestsDataBase.GetQuestOrNull(questId);
            if (quest == null)
            {
                WarningHelper.Warning($"<<{nameof(HandInItem)}>> Quest ID '{questId}' doesn't exist in the database");
                return;
            }

            if (quest.QuestType != QuestType.Npc)
            {
                throw new IxbelioDevelopmentException($"Haven't properly handled quest types which ARE NOT set to {nameof(QuestType.Npc)} for yarn command {nameof(HandInItem)}");
            }

            var itemId = args[2];

            // parse amount
            if (!int.TryParse(args[3], out var amountOfItems))
            {
                WarningHelper.Warning($"<<{nameof(HandInItem)}>> Failed parsing int amount from '{args[3]}'");
                return;
            }

            // parse hand-in-quest bool
            if (!bool.TryParse(args[4], out var tryHandInQuest))
            {
                WarningHelper.Warning($"<<{nameof(HandInItem)}>> Failed parsing bool tryHandInQuest from '{args[4]}'");
                return;
            }

            // submit message
            QuestsService.Send_TryPerformHandInObjective(new TryPerformHandInObjectiveMessage() { Amount = amountOfItems, ItemId = itemId, QuestId = questId, TryFinishQuest = tryHandInQuest});
            Continue();
        }

        public void TryFinishQuest(string[] args)
        {
            if (args.Length <= 1)
            {
                WarningHelper.Warning($"<<TryFinishQuest>> Expected 1 argument for tutorial but received 0");
                return;
            }

            var questId = args[1];

            var quest = QuestsDataBase.GetQuestOrNull(questId);
            if (quest == null)
            {
                WarningHelper.Warning($"<<{nameof(TryFinishQuest)}>> Quest ID '{questId}' doesn't exist in the database");
                return;
            }

            // make sure that the quest is in the state QuestState.Complete
            if (!GameState.ActiveWorldQuests.TryGetValue(questId, out var questModel)
                && !GameState.LocalPlayer.Character.Character.ActivePersonalQuest.TryGetValue(questId, out questModel))
            {
                WarningHelper.Warning($"<<{nameof(TryFinishQuest)}>> Can't find '{questId}' in either active personal quests or active world quests");
                return;
            }

            // Only a quest whose state is Complete is sent for finishing; any other state warns
            // and leaves the dialogue on this command.
            if(questModel.State != QuestState.Complete)
            {
                WarningHelper.Warning($"<<{nameof(TryFinishQuest)}>> Can't finish '{questId}'. Its objectives are not completed.");
                return;
            }

            // The message type is taken from the database entry, not from the quest model.
            QuestsService.SendTryFinishQuest(new FinishQuestMessage(){ QuestId = questId, Type = quest.QuestType});
            Continue();
        }

        public void OpenQuestLog(string[] args)
        {
            // Continue runs before any check, so the dialogue advances even when the argument is
            // missing or the quest is unknown.
            Continue();
            if (args.Length <= 1)
            {
                WarningHelper.Warning($"<<OpenQuestLog>> Expected 1 argument for quests but received 0");
                return;
            }

            var questId = args[1];

            var player = GameState.LocalPlayer.Character.Character;
            // The quest must appear in the active or finished lists, for either personal or world
            // quests.
            if (!player.ActivePersonalQuest.ContainsKey(questId)
                && !player.FinishedPersonalQuests.Contains(questId)
                && !GameState.ActiveWorldQuests.ContainsKey(questId)
                && !GameState.FinishedWorldQuests.Contains(questId))
            {
                WarningHelper.Warning($"<<{nameof(OpenQuestLog)}>> Tried opening quest log with quest id '{questId}' but it was not found.");
                return;
            }

            PlayerUi.ShowObjectivesWindow(questId);
        }

        /// <summary>
        /// Splits the command text with quote handling and dispatches on the first token, compared
        /// case-sensitively with the method names. Known commands get the full array, with the name
        /// at index 0; other commands go to DefaultCommandHandle without the name.
        /// </summary>
        protected override void HandleCommand(Command command)
        {
            // Split the line of text up after each space (but ignoring spaces within quotes)
            var rawParameters = DialogueRunnerHelper.SplitCommandText(command.Text).ToArray();

            // The command name is the first one
            var commandName = rawParameters[0];
            // Example: the HandInItem line above splits into five tokens with the quotes removed.
            // Empty or whitespace-only text yields no tokens, and the indexing of rawParameters[0]
            // just above then throws.
            var parameters = rawParameters.Skip(1).ToArray();
                      
            switch (commandName)
            {
                case nameof(Actor):
                    Actor(rawParameters);
                    break;

                case nameof(Citizen):
                    Citizen(rawParameters);
                    break;

                case nameof(SendCitizenToTown):
                    SendCitizenToTown(rawParameters);
                    break;

                case nameof(GiveCitizenGift):
                    GiveCitizenGift(rawParameters);
                    break;

                case nameof(GiveCurrentCitizenAura):
                    GiveCurrentCitizenAura(rawParameters);
                    break;

                case nameof(KillEntity):
                    KillEntity(rawParameters);
                    break;

                case nameof(RunServerScript):
                    RunServerScript(rawParameters);
                    break;

                case nameof(OpenTutorial):
                    OpenTutorial(rawParameters);
                    break;

                case nameof(StartNpcQuest):
                    StartNpcQuest(rawParameters);
                    break;

                case nameof(HandInItem):
                    HandInItem(rawParameters);
                    break;

                case nameof(TryFinishQuest):
                    TryFinishQuest(rawParameters);
                    break;

                case nameof(OpenQuestLog):
                    OpenQuestLog(rawParameters);
                    break;

                default:
                    DefaultCommandHandle(commandName, parameters);
                    break;
            }
        }

        /// <summary>
        /// Removing the context makes _dialogueContext resolve to default afterwards. The Yarn
        /// variable storage is cleared as well.
        /// </summary>
        public void Dispose()
        {
            DialogueManager.RemoveDialogueContext(DialogueContextId);
            VariableStorage.Clear();
        }

        /// <summary>
        /// Feeds a very large elapsed time to the CandideDialogue so the reveal jumps ahead.
        /// CurrentVisibleCharacters catches up on the next Update.
        /// </summary>
        public void InstantText()
        {
            if(_dialogue == null)
                return;

            var dummyTimer = 9999d;
            _dialogue.Update(ref dummyTimer);
        }

        // ForceEnterNode forces the node to exit and to start at the provided node
        public override void ForceEnterNode(string nodeName)
        {
            // Asking for the node that is already running does nothing.
            if (nodeName == YarnDialogue.CurrentNode)
                return;

            // With options pending, the dialogue is stopped and the flag is cleared, so Continue
            // is not blocked once the new node starts.
            if (IsWaitingForOptions)
            {
                StopDialogue();
                IsWaitingForOptions = false;
            }

            base.ForceEnterNode(nodeName);
        }

        /// <summary>
        /// Resolved on every access, not cached. It returns default when the id is not registered,
        /// for example after Dispose.
        /// </summary>
        private CandideDialogueContext _dialogueContext => 
            DialogueManager.DialogueContexts.TryGetValue(DialogueContextId, out var context) ? context : default;


    }
}

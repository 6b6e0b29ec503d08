/*
 * Runs a compiled Yarn program for one dialogue context without the standard YarnSpinner runner,
 * and turns the interpreter's callbacks into C# events. The constructor connects the handler
 * methods to a Yarn.Dialogue. It also registers citizen-query functions, which look up the current
 * citizen of the context keyed by DialogueContextId each time they are called, then loads the
 * program and creates a text line provider. Callers begin with StartDialogue or ForceEnterNode,
 * then call Continue after each line and SetSelectedOption after each option set. Each of these
 * calls runs synchronously until the next line, option set, command or end, and raises the
 * matching event. IsRunning controls whether Continue and SetSelectedOption act, and StopDialogue
 * or the dialogue's completion clears it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Calratec.Dialogue.Storage;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.Citizens;
using ObteRa.Models.Citizen;
using Shared.Analytics;
using Shared.Models.Stats;
using Shared.Models.Town;
using Yarn;

namespace Calratec.Dialogue
{
    /// <summary>
    /// A minimal dialogue presenter that can run a Yarn dialogue as opposed to the standard YarnSpinner dialogue runner.
    /// </summary>
    public class MinimalDialogueRunner
    {
        #region Events

        /// <summary>
        /// These events are raised from inside the interpreter's Continue call, so each subscriber
        /// runs before the call that triggered it returns.
        /// </summary>
        [SuppressMessage("ReSharper", "EventNeverSubscribedTo.Global")]
        /// <summary>
        /// Event to invoke when options are make available that need presentation
        /// </summary>
        public event EventHandler<DialogueOption[]> OptionsNeedPresentation;
        /// <summary>
        /// Event to invoke when commands are make available that need handling
        /// </summary>
        public event EventHandler<(string name, string[] args)> CommandNeedsHandling;
        /// <summary>
        /// Event to invoke when a line is made available that needs presentation
        /// </summary>
        public event EventHandler<LocalizedLine> LineNeedsPresentation;
        /// <summary>
        /// Event to invoke when node starts running
        /// </summary>
        public event EventHandler<string> NodeStarted;
        /// <summary>
        /// Event to invoke when node ends
        /// </summary>
        public event EventHandler<string> NodeEnded;
        /// <summary>
        /// Event to invoke when dialogue has ended running
        /// </summary>
        public event EventHandler DialogueComplete;

        #endregion

        #region Properties, local variables, constructors and deconstructors

        /// <summary>
        /// Key into DialogueManager.DialogueContexts; every registered function uses it to find the
        /// context's current citizen at the moment the script calls it.
        /// </summary>
        public readonly Guid DialogueContextId;
        public readonly YarnProject Project;
        public readonly VariableStorageBehaviour VariableStorage;
        public readonly LineProviderBehaviour LineProvider;

        /// <summary>
        /// The interpreter; its handlers are this class's Handle methods, so every line, option
        /// set, command and node change arrives through them.
        /// </summary>
        protected readonly Yarn.Dialogue YarnDialogue;

        /// <summary>
        /// Set true by StartDialogue and ForceEnterNode, and set false by StopDialogue and
        /// HandleDialogueComplete; Continue and SetSelectedOption refuse to act while it is false.
        /// </summary>
        public bool IsRunning { get; internal set; }

        public MinimalDialogueRunner(YarnProject project, Guid dialogueContextId)
        {
            Project = project;
            DialogueContextId = dialogueContextId;

            // A new storage is created for each runner and passed to the interpreter, which reads
            // and writes script variables through it.
            VariableStorage = new RomesteadVariableStorageBehaviour();

            // Both log callbacks discard their message, so interpreter debug and error logs are
            // dropped; the other handlers send output to the methods below.
            YarnDialogue = new Yarn.Dialogue(VariableStorage)
            {
                LogDebugMessage = _ => { },
                LogErrorMessage = _ => { },
                LineHandler = HandleLine,
                CommandHandler = HandleCommand,
                OptionsHandler = HandleOptions,
                NodeStartHandler = HandleNodeStarted,
                NodeCompleteHandler = HandleNodeEnded,
                DialogueCompleteHandler = HandleDialogueComplete,
                PrepareForLinesHandler = PrepareForLines
            };

            // The functions below share one lookup pattern. If this runner has no context, they
            // return a failure value; if CurrentCitizenId is null, they log a warning and return a
            // failure value; otherwise they try the citizen as wild before trying it as active.
            // The failure value differs between functions: an empty string, "error" or -1.
            YarnDialogue.Library.RegisterFunction<string>("GetCitizenPersonality", () =>
            {
                if (!DialogueManager.DialogueContexts.TryGetValue(DialogueContextId, out var context))
                    return string.Empty;

                if (context.CurrentCitizenId == null)
                {
                    WarningHelper.Warning("Dialogue: CurrentCitizenId is null");
                    return string.Empty;
                }

                var citizenId = context.CurrentCitizenId.Value;

                // Wild or Active citizen??
                if (GameState.TryGetWildCitizen(citizenId, true, out var wildCitizenModel))
                    return wildCitizenModel.CharacterPersonality;

                if (GameState.TryGetActiveCitizen(citizenId, out var citizen))
                    return citizen.Model.CharacterPersonality;

                // Neither a wild nor an active citizen with this ID exists.
                return string.Empty;
            });

            YarnDialogue.Library.RegisterFunction<string>("GetCitizenBackground", () =>
            {
                if (!DialogueManager.DialogueContexts.TryGetValue(DialogueContextId, out var context))
                    return string.Empty;

                if (context.CurrentCitizenId == null)
                {
                    WarningHelper.Warning("Dialogue: CurrentCitizenId is null");
                    // Unlike the personality lookup, a missing current citizen here returns
                    // "error" rather than an empty string.
                    return "error";
                }

                var citizenId = context.CurrentCitizenId.Value;

                // Wild or Active citizen??
                if (GameState.TryGetWildCitizen(citizenId, true, out var wildCitizenModel))
                    return wildCitizenModel.CharacterBackground;

                if (GameState.TryGetActiveCitizen(citizenId, out var citizen))
                    return citizen.Model.CharacterBackground;

                return "error";
            });

            YarnDialogue.Library.RegisterFunction<string>("GetCurrentCitizenJobId", () =>
            {
                if (!DialogueManager.DialogueContexts.TryGetValue(DialogueContextId, out var context))
                    return string.Empty;

                if (context.CurrentCitizenId == null)
                {
                    WarningHelper.Warning("Dialogue: CurrentCitizenId is null");
                    return "error";
                }

                var citizenId = context.CurrentCitizenId.Value;

                // A wild citizen returns an empty string, while an ID found in neither collection
                // returns "error".
                if (GameState.TryGetWildCitizen(citizenId, true, out _))
                    return string.Empty;

                if (GameState.TryGetActiveCitizen(citizenId, out var citizen))
                    return citizen.Model.CurrentJob ?? string.Empty;

                return "error";
            });

            YarnDialogue.Library.RegisterFunction<string>("GetCurrentCitizenActiveRequest", () =>
            {
                if (!DialogueManager.DialogueContexts.TryGetValue(DialogueContextId, out var context))
                    return string.Empty;

                if (context.CurrentCitizenId == null)
                {
                    WarningHelper.Warning("Dialogue: CurrentCitizenId is null");
                    return string.Empty;
                }

                var citizenId = context.CurrentCitizenId.Value;

                // Only an active citizen that is not also found as wild can report a request.
                if (!GameState.TryGetWildCitizen(citizenId, true, out _) && GameState.TryGetActiveCitizen(citizenId, out var citizen))
                {
                    // A request that is waiting to be replaced or is already fulfilled counts as
                    // none; only the other statuses expose ActiveRequestId.
                    if (citizen.Model.ActiveRequestState.Status is CitizenRequestStatus.NeedsNewRequest or CitizenRequestStatus.Fulfilled)
                        return string.Empty;

                    return citizen.Model.ActiveRequestState.ActiveRequestId ?? string.Empty;
                }

                return string.Empty;
            });

            YarnDialogue.Library.RegisterFunction<string>("GetCitizenLastTownRaidStatus", () =>
            {
                if (!DialogueManager.DialogueContexts.TryGetValue(DialogueContextId, out var context))
                    return string.Empty;

                if (context.CurrentCitizenId == null)
                {
                    WarningHelper.Warning("Dialogue: CurrentCitizenId is null");
                    return "error";
                }

                var citizenId = context.CurrentCitizenId.Value;

                if (GameState.TryGetWildCitizen(citizenId, true, out _))
                    return string.Empty;

                if (GameState.TryGetActiveCitizen(citizenId, out var citizen))
                {
                    // A citizen with no home returns an empty string. A home whose building, town
                    // or raid report can't be found falls through to "error".
                    if (!citizen.Model.HomeBuildingId.HasValue)
                        return string.Empty;

                    if (GameState.TryGetBuilding(citizen.Model.HomeBuildingId.Value, out var homeBuilding) &&
                        homeBuilding.Model.TownId.HasValue &&
                        GameState.RaidReports.TryGetValue(homeBuilding.Model.TownId.Value, out var summary))
                    {
                        // Any overall result other than Success returns "fail".
                        return summary.OverallSummary != OverallSummary.Success ? "fail" : "success";
                    }
                }

                return "error";
            });

            YarnDialogue.Library.RegisterFunction<string>("GetCitizenHomeBuildingType", () =>
            {
                if (!DialogueManager.DialogueContexts.TryGetValue(DialogueContextId, out var context))
                    return string.Empty;

                if (context.CurrentCitizenId == null)
                {
                    WarningHelper.Warning("Dialogue: CurrentCitizenId is null");
                    return string.Empty;
                }

                var citizenId = context.CurrentCitizenId.Value;

                // Only active citizens are checked here, so a wild-only ID returns an empty
                // string.
                if (!GameState.TryGetActiveCitizen(citizenId, out var citizen)) return string.Empty;
                if (citizen.Model.HomeBuildingId.HasValue &&
                    GameState.TryGetBuilding(citizen.Model.HomeBuildingId.Value, out var homeBuilding))
                {
                    return homeBuilding.Model.BuildingTypeId;
                }

                return string.Empty;
            });

            YarnDialogue.Library.RegisterFunction<string>("GetCurrentCitizenQuestStatus", () =>
            {
                if (!DialogueManager.DialogueContexts.TryGetValue(DialogueContextId, out var context))
                    return string.Empty;

                if (context.CurrentCitizenId == null)
                {
                    WarningHelper.Warning("Dialogue: CurrentCitizenId is null");
                    return string.Empty;
                }

                var citizenId = context.CurrentCitizenId.Value;

                if (GameState.TryGetActiveCitizen(citizenId, out var citizen))
				{
					// Maps each of the four statuses to a lowercase name; any other enum value
					// throws ArgumentOutOfRangeException out of the script function call.
					var status = citizen.Model.PersonalQuestStatus switch
					{
						PersonalQuestStatus.Unavailable => "unavailable",
						PersonalQuestStatus.Available => "available",
						PersonalQuestStatus.Active => "active",
						PersonalQuestStatus.Completed => "completed",
						_ => throw new ArgumentOutOfRangeException()
					};

					return status;
				}

                return string.Empty;
            });

            YarnDialogue.Library.RegisterFunction<string>("AcquireCitizenQuest", () =>
            {
                if (!DialogueManager.DialogueContexts.TryGetValue(DialogueContextId, out var context))
                    return string.Empty;

                if (context.CurrentCitizenId == null)
                {
                    WarningHelper.Warning("Dialogue: CurrentCitizenId is null");
                    return "error";
                }

                var citizenId = context.CurrentCitizenId.Value;
                if (GameState.TryGetActiveCitizen(citizenId, out var citizen))
                {
                    // The return value shows only whether the active citizen was found, not the
                    // outcome of the quest request that was sent.
                    CitizenService.Send_AcquireQuest(new()
                    {
                        CitizenId = citizen.Model.Id
                    });

                    return string.Empty;
                }

                return "error";
            });

			YarnDialogue.Library.RegisterFunction<string>("GetCitizenHappinessLevel", () =>
            {
                if (!DialogueManager.DialogueContexts.TryGetValue(DialogueContextId, out var context))
                    return string.Empty;

                if (context.CurrentCitizenId == null)
                {
                    WarningHelper.Warning("Dialogue: CurrentCitizenId is null");
                    return string.Empty;
                }

                var citizenId = context.CurrentCitizenId.Value;
                // Stays null when the citizen or its happiness stat is missing, and a null value
                // makes the function return an empty string below.
                float? happinessStat = null; 
                if (GameState.TryGetWildCitizen(citizenId, true, out var wildCitizenModel))
                {
                    happinessStat = wildCitizenModel.CitizenStats.Get("Citizen_Happiness");
                }
                else if (GameState.TryGetActiveCitizen(citizenId, out var citizen))
				{
                    if (citizen.CitizenStats.TryGetValue("Citizen_Happiness", out Stat foundHappiness))
                    {
                        happinessStat = foundHappiness.CalculatedValue;
					}
					
				}
                if (!happinessStat.HasValue)
                    return string.Empty;

                // Both thresholds are strict. For example, 12 gives "happy"; 10, 0 and -0.5 give
                // "content"; -1 or lower gives "unhappy".
                return happinessStat > 10f ? "happy": happinessStat > -1f ? "content" : "unhappy";
            });

            // Integer version of the same lookup, where -1 covers a missing context, a null
            // current citizen and an unknown citizen.
            YarnDialogue.Library.RegisterFunction<int>("GetCitizenLoyaltyLevel", () =>
			{
                if (!DialogueManager.DialogueContexts.TryGetValue(DialogueContextId, out var context))
                    return -1;

                if (context.CurrentCitizenId == null)
                {
                    WarningHelper.Warning("Dialogue: CurrentCitizenId is null");
                    return -1;
                }

                var citizenId = context.CurrentCitizenId.Value;
                if (GameState.TryGetWildCitizen(citizenId, true, out var wildCitizenModel))
                {
                    return wildCitizenModel.LoyaltyLevel;
                }
                else if (GameState.TryGetActiveCitizen(citizenId, out var citizen))
				{
                    return citizen.Model.LoyaltyLevel;
				}

                return -1;
            });

			YarnDialogue.Library.RegisterFunction<string>("GetCitizenHomeBuildingBiome", () =>
			{
                if (!DialogueManager.DialogueContexts.TryGetValue(DialogueContextId, out var context))
                    return string.Empty;

                if (context.CurrentCitizenId == null)
                {
                    WarningHelper.Warning("Dialogue: CurrentCitizenId is null");
                    return string.Empty;
                }

                var citizenId = context.CurrentCitizenId.Value;
                // Short-circuit order matters here: the building lookup runs only after the
                // citizen is found and has a home ID.
                if (!GameState.TryGetActiveCitizen(citizenId, out var citizen)
						|| !citizen.Model.HomeBuildingId.HasValue
						|| !GameState.TryGetBuilding(citizen.Model.HomeBuildingId.Value, out var building))
				{
					return string.Empty;
				}

				return building.Model.BiomeCategory;
			});

			// Loads the project's compiled program; the node checks and the start methods work
			// against this program.
			YarnDialogue.SetProgram(Project.Program);

			// The provider reads strings from the same project the interpreter runs, so line IDs
			// from the program resolve against it.
			LineProvider = new TextLineProvider();
			LineProvider.YarnProject = Project;

            // Custom commands go into the same library, which DefaultCommandHandle checks before
            // it raises CommandNeedsHandling.
            CustomYarnCommands.RegisterCustomCommands(YarnDialogue.Library);
        }

        #endregion

        /// <summary>
        /// The interpreter calls this with the IDs of lines it is about to need, and the call is
        /// forwarded to the line provider.
        /// </summary>
        protected virtual void PrepareForLines(IEnumerable<string> lineIDs)
        {
            LineProvider.PrepareForLines(lineIDs);
        }

        /// <summary>
        /// Test to see if a node exists for the interpreter
        /// </summary>
        /// <param name="nodeName">Name of the node of which to check for existence</param>
        /// <returns>True if node with given name exists</returns>
        public virtual bool NodeExists(string nodeName) => YarnDialogue.NodeExists(nodeName);

        /// <summary>
        /// Start the dialogue from the given node in the dialogue data
        /// </summary>
        /// <param name="nodeName">Node to start Dialogue from</param>
        public virtual void StartDialogue(string nodeName = "Start")
        {
            // A second start while running is ignored rather than restarting the dialogue.
            if (IsRunning)
                return;

            // Set before Continue because Continue runs synchronously and may reach
            // HandleDialogueComplete, which clears the flag. Setting it afterwards would leave a
            // finished dialogue marked as running. Subscribers that call Continue from inside
            // events also need the flag to be true already.
            this.IsRunning = true;

            this.YarnDialogue.SetNode(nodeName);
            this.YarnDialogue.Continue();
        }

        /// <summary>
        /// Start the dialogue from the given node in the dialogue data
        /// </summary>
        /// <param name="nodeName">Node to start Dialogue from</param>
        public virtual void ForceEnterNode(string nodeName)
        {
            // Unlike StartDialogue, this does not check IsRunning, so it can redirect a running
            // dialogue or start a new one. It returns early only when already in the node or when
            // the node is missing.
            var currentNode = this.YarnDialogue.CurrentNode;

            // No need to force entry again if we're already here.
            if (nodeName == currentNode)
                return;

            if(!YarnDialogue.NodeNames.Contains(nodeName))
            {
                WarningHelper.Warning($"{nameof(MinimalDialogueRunner)}: Tried to {nameof(ForceEnterNode)} to node {nodeName} but the node does not exist in the current dialogue.");
                return;
            }

            this.IsRunning = true;

            this.YarnDialogue.SetNode(nodeName);
            this.YarnDialogue.Continue();
        }

        /// <summary>
        /// Stop the dialogue early        
        /// </summary>
        public virtual void StopDialogue()
        {
            // The flag is cleared after the interpreter stops, so Continue and SetSelectedOption
            // are refused until the next start.
            YarnDialogue.Stop();
            this.IsRunning = false;
        }

        /// <summary>
        /// Continue running the current node
        /// </summary>
        public virtual void Continue()
        {
            if (!IsRunning)
            {
                WarningHelper.Warning("Can't continue dialogue when we aren't currently running any");
                return;
            }
            YarnDialogue.Continue();            
        }

        /// <summary>
        /// debugTextId is used only in the error report. An exception from selecting or continuing
        /// is sent to analytics with interpreter and session details and then swallowed, and
        /// IsRunning stays as it was.
        /// </summary>
        public virtual void SetSelectedOption(int optionIndex, string debugTextId)
        {
            if (!IsRunning)
            {
                WarningHelper.Warning("Can't select an option when not currently running dialogue");
                return;
            }

            try
            {
                YarnDialogue.SetSelectedOption(optionIndex);
                YarnDialogue.Continue();
            }
            catch (Exception e)
            {
                AnalyticsManager.TrackError($"Current node: {YarnDialogue.CurrentNode}\r\nIsActive: {YarnDialogue.IsActive}\r\nLanguageCode: {YarnDialogue.LanguageCode}\r\nNodeNames: {string.Join(", ", YarnDialogue.NodeNames)}" +
                                   $"\r\nPlaying on controller: {CandideUI.CandideUiSystem.ControllerEnabled}\r\nMultiplayer: {GameState.PlayerCharacters.Count > 1}" +
                                   $"\r\nIs host: {Multiplayer.Network.LocalHostServerManager.StartedServer}" +
                                   $"\r\n\r\nOption index and text ID: {optionIndex} {debugTextId}" +
                                   $"\r\n\r\nFull exception:\r\n{e.StackTrace}");
            }
        }

        #region Dialogue handling

        protected virtual void HandleOptions(OptionSet options)
        {
            // Fills an array in the same order as the interpreter's options, including unavailable
            // ones, which carry IsAvailable false.
            var dialogueOptions = new DialogueOption[options.Options.Length];

            for (var i = 0; i < options.Options.Length; i++)
            {
                var localizedLine = LineProvider.GetLocalizedLine(options.Options[i].Line);
                // Substitutions are expanded into the raw text before markup is parsed, so
                // inserted values also pass through the markup parser.
                var text = Yarn.Dialogue.ExpandSubstitutions(localizedLine.RawText, options.Options[i].Line.Substitutions);

                // Option markup is parsed with the current culture's name, while HandleLine uses
                // the line provider's locale code.
                YarnDialogue.LanguageCode = CultureInfo.CurrentCulture.Name;
                localizedLine.Text = YarnDialogue.ParseMarkup(text);

                var dialogueOption = new DialogueOption
                {
                    TextID = options.Options[i].Line.ID,
                    DialogueOptionID = options.Options[i].ID,
                    Line = localizedLine,
                    IsAvailable = options.Options[i].IsAvailable
                };

                dialogueOptions[i] = dialogueOption;
            }

            this.OptionsNeedPresentation?.Invoke(this, dialogueOptions);
        }

        // Handle command that were not handled within the program basically
        protected void DefaultCommandHandle(string funcName, string[] args)
        {
            // A command whose name matches a library function is invoked at once; the string array
            // is cast to object[], so each string becomes a separate argument. Any other command
            // goes to CommandNeedsHandling subscribers.
            if (YarnDialogue.Library.FunctionExists(funcName))
            {
                // Function is here, run immediately
                var function = YarnDialogue.Library.GetFunction(funcName);
                function.DynamicInvoke((object[])args);
            }
            else
            {
                // It's not, send it up to the runner
                this.CommandNeedsHandling?.Invoke(this, (funcName, args));
            }
        }

        protected virtual void HandleCommand(Yarn.Command command)
        {
            // The first token becomes the command name and the remaining tokens become string
            // arguments. The text must produce at least one token, because indexing below expects
            // it.
            var commandTextSplit = DialogueRunnerHelper.SplitCommandText(command.Text)
                .ToArray();

            var functionName = commandTextSplit[0];
            var parameters = commandTextSplit.Skip(1).ToArray();

            DefaultCommandHandle(functionName, parameters);            
        }

        protected virtual void HandleLine(Yarn.Line line)
        {
            // The Dialogue has prepared us for the lines, so our localized line should be ready with LocalLine
            var localizedLine = LineProvider.GetLocalizedLine(line);
            var text = Yarn.Dialogue.ExpandSubstitutions(localizedLine.RawText, line.Substitutions);

            // Line markup uses the provider's locale code, which was fixed when the provider was
            // constructed.
            YarnDialogue.LanguageCode = LineProvider.LocaleCode;
            localizedLine.Text = YarnDialogue.ParseMarkup(text);

            this.LineNeedsPresentation?.Invoke(this, localizedLine);
        }

        protected virtual void HandleNodeStarted(string startedNodeName)
        {
            this.NodeStarted?.Invoke(this, startedNodeName);
        }

        protected virtual void HandleNodeEnded(string endedNodeName)
        {
            this.NodeEnded?.Invoke(this, endedNodeName);
        }

        protected virtual void HandleDialogueComplete()
        {
            // Cleared before DialogueComplete is raised, so a subscriber can call StartDialogue
            // again from inside the handler.
            this.IsRunning = false;
            this.DialogueComplete?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    }
}

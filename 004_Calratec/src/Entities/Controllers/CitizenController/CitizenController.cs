/*
 * Runs a town citizen entity on the client. On initialize it takes appearance and name from the
 * registered active citizen; otherwise it builds a random appearance from the citizen id, takes a
 * name from server state when hosting locally, and then sets the animation skins from that
 * appearance. The quest marker follows the "active_request_status" parameter, which is rechecked
 * at initialize and after every server state change. Interacting subscribes to the citizen's data;
 * the response registers the citizen, plays a voice line and opens a dialogue whose closing
 * unsubscribes and unregisters it, with _getCitizenHandle keeping a second request from starting
 * while one is open.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DorleZa.Shared.SpacSystem;
using ImGuiNET;
using Shared.Data;
using Shared.Data.DataModels;
using Shared.Models.Citizens;
using Calratec.CandideUI;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Citizens;
using Calratec.GameModels.Services;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Multiplayer.Network;
using Calratec.Multiplayer.Services;
using Calratec.Sound;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Text;
using ObteRa;
using ObteRa.Entities.CommonTasks;
using ObteRa.Helpers;
using ObteRa.MessageModels.Citizens;
using ObteRa.Models.Citizen;
using Riptide;

namespace Calratec.Entities.Controllers.CitizenController;

public class CitizenController : CitizenControllerBase
{
    public CitizenAppearance Appearance;

    /// <summary>
    /// Holds a value from the moment a citizen request is sent until the request fails or the
    /// dialogue closes; OnInteract ignores interactions during that time.
    /// </summary>
    private GetResponseHandler? _getCitizenHandle;

    /// <summary>
    /// The looping marker currently shown; it is finished before any replacement starts, so at most
    /// one plays.
    /// </summary>
    private VfxSpacAnimation? _questMarkerAnimation;
    /// <summary>
    /// Last status applied to the marker; UpdateQuestStatus compares against it so the marker is
    /// only rebuilt when the status changes.
    /// </summary>
    private CitizenRequestStatus _currentStatus;
    
    public override void EntityInitialize()
    {
        base.EntityInitialize();
        
        // Prefers the already registered citizen, whose stored model holds the appearance and
        // name.
        if (Calratec.GameModels.GameState.ActiveCitizens.TryGetValue(CitizenId, out Citizen? citizen))
        {
            Appearance = citizen.Model.Appearance;
            Entity.Name = ("citizen " + citizen.Model.Name.GetTranslation())!;
        }
        else
        {
            Appearance = RandomCitizenGenerator.GenerateRandomCitizenAppearance(CitizenId);
            
            // The server's citizen table is only read when this client is the local host;
            // otherwise the id itself becomes the name.
            if (ConnectService.State.Localhost && ServerGameState.Citizens.TryGetValue(CitizenId, out var serverCitizen))
            {
                Entity.Name = ("citizen " + serverCitizen.Name.GetTranslation())!;                
            }
            else
            {
                Entity.Name = $"citizen {CitizenId}";
            }
        }
        
        
        
        AnimationStateMachine.Skins = GetSkin(Appearance);
        
        UpdateQuestStatus();
        
        
    }
    
    
    public override void OnInteract(EntityWrapper otherEntity)
    {
        if (PlayerUi.DisallowMoreInteractions)
        {
            return;
        }
        
        // A default id means no citizen is bound, so there is nothing to request.
        if (CitizenId == default)
        {
            return;
        }
        
        if (_getCitizenHandle != null)
            return;
        
        // Asks for this single citizen; on success the first response is synced into the active
        // citizen registry before the voice line and dialogue use it.
        _getCitizenHandle = CitizenService.GetAndListenToCitizens(new GetAndListenToCitizensRequest()
        {
            Citizens = [CitizenId]
        }, (GetAndListenToCitizensResponse response) =>
        {
            // An empty response returns without opening the dialogue.
            if (response.CitizenResponses.Count == 0)
                return;
            
            Calratec.GameModels.Controllers.CitizenController.SyncRegisterOrUpdateActiveCitizen(response.CitizenResponses[0]);
            if (Calratec.GameModels.GameState.TryGetActiveCitizen(CitizenId, out var citizen))
            {
                // The voice line is chosen by the appearance's sex.
                SoundPlayer.PlayEventOneShot(citizen.Model.Appearance.IsMale ? "event:/citizens/citizen_generic_vocalization_male" : "event:/citizens/citizen_generic_vocalization_female", 1, 1);
            }
            
            // The dialogue closes beyond 32, as the wild citizens' does.
            PlayerUi.ShowDialogueWindow(new CandideDialogueContext()
            {
                CurrentCitizenId = CitizenId,
                EntityId = Entity.Id,
                OnDialogueClosing = () =>
                {
                    // Closing undoes the interaction: tell the server to stop sending updates,
                    // drop the citizen from the active registry, then clear the handle so the next
                    // interaction can start a new request.
                    StopListeningToCitizensMessage stopListeningMessage = new StopListeningToCitizensMessage { Citizens = [CitizenId] };
                    CitizenService.SendStopListeningToCitizens(stopListeningMessage);
                    
                    Calratec.GameModels.Controllers.CitizenController.SyncUnregisterActiveCitizens(CitizenId);
                    
                    _getCitizenHandle?.Remove();
                    _getCitizenHandle = null;
                }
            }, "citizens/town_citizen/generic_town_citizen", Entity, 32);
        }, (b)=>{
            // On failure the handle is cleared as well, which lets a later interaction retry.
            _getCitizenHandle?.Remove();
            _getCitizenHandle = null;
        }, 3);
    }


    public override void OnServerSetState(int state)
    {
        base.OnServerSetState(state);
        
        // A server state change may carry a new request status, so the marker is rechecked each
        // time.
        UpdateQuestStatus();
    }

    private void UpdateQuestStatus()
    {
        // A missing parameter reads as None.
        var activeRequestStatus = Parameters.GetEnum("active_request_status", CitizenRequestStatus.None);

        if (_currentStatus == activeRequestStatus)
            return;
        
        switch (activeRequestStatus)
        {
            case CitizenRequestStatus.None:
            {
                _questMarkerAnimation?.SetFinished();
                break;
            }
            case CitizenRequestStatus.Available:
            {
                _questMarkerAnimation?.SetFinished();
                
                var animation = VfxSpacAnimationDataBase.GetAnimation("vfx:quest_exclamation")!;

                // Copies the animation's default render args with a Y offset of minus (bounding
                // box height + 24) and 2D drawing; for example, a box 40 high gives -64.
                _questMarkerAnimation = VfxPlayer.PlayLoopingSpacAnimation(animation,
                    Entity, animation.SpacRenderingArgs with
                    {
                        Offset = new Vector3(0, -(Entity.Shape.BoundingBox.Height + 24), 0),
                        Is3D = false
                    }, "big_boi");
                
                break;
            }
            case CitizenRequestStatus.AlreadyAccepted:
            {
                _questMarkerAnimation?.SetFinished();
                
                var animation = VfxSpacAnimationDataBase.GetAnimation("vfx:quest_question")!;

                _questMarkerAnimation = VfxPlayer.PlayLoopingSpacAnimation(animation,
                    Entity, animation.SpacRenderingArgs with
                    {
                        Offset = new Vector3(0, -(Entity.Shape.BoundingBox.Height + 24), 0),
                        Is3D = false
                    }, "big_boi");
                break;
            }
            case CitizenRequestStatus.Done:
            {
                _questMarkerAnimation?.SetFinished();
                
                break;
            }
            default:
                // Any status outside the four handled values throws before _currentStatus is
                // updated.
                throw new ArgumentOutOfRangeException();
        }

        _currentStatus = activeRequestStatus;
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        base.OnDamaged(damageResult);
        // After the base handling, the result goes to the shared combat handler together with the
        // world-wide citizen damage resistance stat.
        SharedCombatHandler.ApplyDamageResistToResult(damageResult, Calratec.GameModels.GameState.GetWorldStat("WorldStats_CitizenDamageResistance"));
    }
    
    public override (string text, Color? color) GetToolTip(StringBuilder tooltipBuilder)
    {
        // Clearing first lets callers reuse one builder across tooltips.
        tooltipBuilder.Clear();
        
        if (NameId.Id != String.Empty)
        {
            tooltipBuilder.AppendLine(NameId.GetTranslation());
        }

        // The job line appears only for a known job, using the male or female title that matches
        // the appearance.
        JobData? jobData = JobDataBase.GetJobOrNull(JobId);
        if (jobData != null)
        {
            if (Appearance.IsMale)
            {
                tooltipBuilder.AppendLine(jobData.MName.GetTranslation());
            }
            else
            {
                tooltipBuilder.AppendLine(jobData.FName.GetTranslation());
            }
        }
        
        // Health is capped at max and both numbers are rounded up, so 12.3 of 20 shows as 13/20
        // and 25 of 20 shows as 20/20.
        tooltipBuilder.AppendLine($"{Math.Ceiling(MathHelper.Min(Entity.Health, Entity.MaxHealth))}/{Math.Ceiling(Entity.MaxHealth)}");
        
        return (tooltip: tooltipBuilder.ToString(), color: null);
    }
}

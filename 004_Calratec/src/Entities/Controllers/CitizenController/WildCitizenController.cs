/*
 * Drives a wandering citizen's look, interaction and quest marker. Its appearance first comes from
 * the nearby wild citizens cache, or is generated from CitizenId when the cache has no entry. The
 * getter is created in WorldLoad, updated each frame, and disposed on unload or removal. It
 * delivers models to OnUpdate, which swaps skins when the appearance changes and sets HasData.
 * Interaction needs that data. For the "solinus" special, Update keeps a looping marker above the
 * citizen in step with the "solinus:phoenix" quest.
 */
using Calratec.Data;
using Calratec.Database;
using Calratec.GameModels;
using Calratec.Graphics.VFX;
using Calratec.GameModels.Managers;
using Calratec.Input;
using Calratec.Sound;
using Calratec.Toolkit;
using Calratec.Toolkit.Getters;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using ObteRa.Helpers;
using ObteRa.Models.Citizen;
using DorleZa.Shared.SpacSystem;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Models.Citizens;
using Calratec.CandideUI;

namespace Calratec.Entities.Controllers.CitizenController;

/// <summary>
/// Controller for a wandering citizen; a non-empty "special" parameter also makes it ignore damage
/// and may add a quest marker.
/// </summary>
[ControllerParameter(typeof(Guid), "wild_citizen_id")]
[ControllerParameter("special", "")]
public class WildCitizenController : CitizenControllerBase, IResponseHandler<WildCitizenInstanceModel>
{
    /// <summary>
    /// False until the first non-null model arrives; OnInteract does nothing before then.
    /// </summary>
    public bool HasData { get; set; }

    /// <summary>
    /// Null until WorldLoad, so every use is null-conditional.
    /// </summary>
    private WildCitizenInstanceModelGetter _wildCitizenGetter;
    private string _specialInteraction;
    private CitizenAppearance _appearance;
    private VfxSpacAnimation _questMarkerAnimation;
    
    public override void EntityInitialize()
    {
        base.EntityInitialize();
        
        if (GameState.NearbyWildCitizens.TryGetValue(CitizenId, out var citizen))
        {
            _appearance = citizen.Appearance;
        }
        else
        {
            _appearance = RandomCitizenGenerator.GenerateRandomCitizenAppearance(CitizenId);
        }

        _specialInteraction = Parameters.GetString("special");
        
        AnimationStateMachine.Skins = GetSkin(_appearance);
    }

    public override void Update(GameTime gameTime)
    {
        // The getter updates before the base update, so new data is applied in the same frame.
        _wildCitizenGetter?.Update(gameTime);
        
        base.Update(gameTime);

        // The marker is an exclamation while the quest is neither active nor finished, and a
        // question once it is active or finished.
        if (_specialInteraction == "solinus")
        {
            if (!GameState.ActiveWorldQuests.ContainsKey("solinus:phoenix") && !GameState.FinishedWorldQuests.Contains("solinus:phoenix"))
            {
                // A new marker starts only when there is none or it shows a different state, so it
                // is not recreated every frame.
                if ((_questMarkerAnimation == null || _questMarkerAnimation.SpacPlayer.CurrentStateName != "exclamation"))
                {
                    _questMarkerAnimation?.SetFinished();
                    
                    var animationData = VfxSpacAnimationDataBase.GetAnimation("vfx:quest_exclamation");
                    
                    // The marker is placed 24 units above the top of the bounding box and is drawn
                    // without 3D.
                    _questMarkerAnimation = VfxPlayer.PlayLoopingSpacAnimation(animationData, Entity, animationData.SpacRenderingArgs with{ Offset = new Vector3(0, -(Entity.Shape.BoundingBox.Height + 24), 0), Is3D = false}, "big_boi");
                }
            }
            else if (GameState.FinishedWorldQuests.Contains("solinus:phoenix"))
            {
                if ((_questMarkerAnimation == null || _questMarkerAnimation.SpacPlayer.CurrentStateName != "question"))
                {
                    _questMarkerAnimation?.SetFinished();
                    
                    var animationData = VfxSpacAnimationDataBase.GetAnimation("vfx:quest_question");
                    
                    _questMarkerAnimation = VfxPlayer.PlayLoopingSpacAnimation(animationData, Entity, animationData.SpacRenderingArgs with{ Offset = new Vector3(0, -(Entity.Shape.BoundingBox.Height + 24), 0), Is3D = false}, "big_boi");
                }
            }
            else if (GameState.ActiveWorldQuests.ContainsKey("solinus:phoenix"))
            {
                if ((_questMarkerAnimation == null || _questMarkerAnimation.SpacPlayer.CurrentStateName != "question"))                    
                {
                    _questMarkerAnimation?.SetFinished();
                    
                    var animationData = VfxSpacAnimationDataBase.GetAnimation("vfx:quest_question");
                    
                    _questMarkerAnimation = VfxPlayer.PlayLoopingSpacAnimation(animationData, Entity, animationData.SpacRenderingArgs with{ Offset = new Vector3(0, -(Entity.Shape.BoundingBox.Height + 24), 0), Is3D = false}, "big_boi");
                }
            }
            else
            {
                _questMarkerAnimation?.SetFinished();
                _questMarkerAnimation = null;
            }
        }
    }

    public override void WorldLoad()
    {
        _wildCitizenGetter = new WildCitizenInstanceModelGetter(this, CitizenId, 3f);
    }

    public override void EntityUnload()
    {
        // The marker ends here, but the getter is only disposed and keeps its reference; the next
        // WorldLoad replaces it.
        _wildCitizenGetter?.Dispose();
        _questMarkerAnimation?.SetFinished();
        _questMarkerAnimation = null;
    }

    public override void OnRemove(EntityRemoveInfo entityRemoveInfo)
    {
        _wildCitizenGetter?.Dispose();
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        // Interaction is ignored while the UI is refusing more interactions.
        if (PlayerUi.DisallowMoreInteractions)
        {
            return;
        }
        
        if (!HasData)
        {
            return;
        }
        
        if(_wildCitizenGetter is not { } getter) return;

        // The voice line plays only when the getter has a recent model; the sound is chosen from
        // that model's appearance.
        if (getter.TryGetRecent(out var citizen))
        {
            SoundPlayer.PlayEventOneShot(citizen.Appearance.IsMale ? "event:/citizens/citizen_generic_vocalization_male" : "event:/citizens/citizen_generic_vocalization_female");
        }

        // Both branches open the same dialogue; only "solinus" passes a display name, while the
        // other branch passes null.
        if (_specialInteraction == "solinus")
        {
            PlayerUi.ShowDialogueWindow(new CandideDialogueContext{EntityId = Entity.Id, CurrentCitizenId = CitizenId}, "citizens/wild_citizen/generic_wild_citizen", Entity, 32, "Solinus");
        }
        else
        {
            PlayerUi.ShowDialogueWindow(new CandideDialogueContext{EntityId = Entity.Id,CurrentCitizenId = CitizenId},"citizens/wild_citizen/generic_wild_citizen", Entity, 32, null);
        }
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        // Any non-empty special value makes the citizen immune: damage is zeroed, the hit is not
        // counted and the base handling is skipped.
        if (!string.IsNullOrEmpty(_specialInteraction))
        {
            damageResult.TotalDamageTaken = 0;
            damageResult.CountAsHit = false;

            return;
        }
        
        base.OnDamaged(damageResult);
    }
    
    void IResponseHandler<WildCitizenInstanceModel>.OnUpdate(WildCitizenInstanceModel model)
    {
        // A null model changes nothing and leaves HasData as it was.
        if(model is null) return;
        
        // Skins are rebuilt only when the appearance differs, so repeated updates with the same
        // look do not rebuild them.
        if (_appearance != model.Appearance)
        {
            _appearance = model.Appearance;
            AnimationStateMachine.Skins = GetSkin(_appearance);
        }

        HasData = true;
    }
}

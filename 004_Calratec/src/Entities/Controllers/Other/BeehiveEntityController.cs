/*
 * Drives a beehive entity. It loops an ambient sound and links to its building through the
 * "building_id" parameter to find the output inventory. It shows the full frame when that
 * inventory has no empty slot, and on interaction it opens a progress view for the honey recipe.
 */
using System;
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Models;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Models.Items;
using Calratec.Multiplayer;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
using DorleZa.Shared;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Serialization.Attributes;
using ObteRa.Models;
using ObteRa.World;
using Cyotek.Drawing.BitmapFont;
using FFmpeg.AutoGen;
using JetBrains.Annotations;
using Microsoft.CodeAnalysis;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Combat;
using Shared.Data;
using Shared.Data.DataModels;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Helpers;
using Shared.Models.Interaction;
using Color = Microsoft.Xna.Framework.Color;

namespace Calratec.Entities.Controllers.Other;

public class BeehiveEntityController : AbstractController
{
    private Guid _buildingId = Guid.Empty;
    private bool _buildingIsInitialized = false;

    private Guid _outputId = Guid.Empty;
    [Unmanaged] private Building _beehive = null!;

    private float _localProgress;

    private AudioEvent? _audioEvent;

    public override void EntityInitialize()
    {
    }

    public override void OnServerSetState(int state)
    {
        // Timer restarts only on an actual state change, while progress is reloaded from the
        // "progress" parameter on every call.
        if(State != state)
            Timer = 0;
        
        State = state;
        _localProgress = Parameters.GetFloat("progress");
        Entity.Frame = 0;
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        // Nothing opens until Update has linked the building and found its output inventory.
        if(_outputId == Guid.Empty)
            return;

        WorkRecipeModel? recipe = WorkRecipeDataBase.GetRecipeOrNull("recipe:honey:beehive");
        if(recipe == null)
            return;
        
        // The view polls progress as a fraction, so 30 progress against a required 60 shows 0.5;
        // _localProgress only changes when OnServerSetState runs.
        CandideUI.PlayerUi.ShowItemProcessing(null, _outputId, () => _localProgress / recipe.RequiredProgress, Entity);
    }

    public override void Update(GameTime gameTime)
    {
        if (_audioEvent == null)
        {
            _audioEvent = AudioEventFactory.CreateAudioEvent(new AudioEventArgs("event:/environment/beehive_looping"), ownerEntity: Entity);
        }

        // The loop restarts whenever it is not playing, so a stopped sound resumes on the next
        // frame.
        if (!_audioEvent.Playing)
        {
            _audioEvent?.Play();  
        }
        
        _audioEvent?.SetPosition(Entity.Position);
        _audioEvent?.Update(Entity.Fdt);
        
        // Linking is retried every frame until the parameter, the building and its output
        // inventory id are all available, and only then is the flag set. A building without an
        // output inventory logs a warning on each attempt.
        if (!_buildingIsInitialized)
        {
            _buildingId = Parameters.GetGuid("building_id", Guid.Empty);
            if (_buildingId == Guid.Empty)
                return;

            if (!GameState.TryGetBuilding(_buildingId, out Building? building))
                return;
            
            _beehive = building;
            if (building.Model.OutputInventoryId == null)
            {
                WarningHelper.Warning("ServerBeehiveController: Can't find output inventory ID");
                return;
            }

            _outputId = building.Model.OutputInventoryId.Value;

            _buildingIsInitialized = true;
        }

        if (_beehive == null)
            return;

        if (_beehive.Model.OutputInventoryId == null)
            return;

        if (GameState.ActiveInventories.TryGetValue(_beehive.Model.OutputInventoryId.Value, out var inventory))
        {
            // Frame 1 marks a full output inventory; while that inventory is not active, the frame
            // is left unchanged.
            Entity.Frame = inventory.Model.HasAnEmptySlot() ? 0 : 1;
        }
    }
}

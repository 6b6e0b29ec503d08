/*
 * Runs a furnace whose on or off state follows the current building's "furnace" parameter. While
 * lit, it drives a flickering light, a flame emitter over a rectangular cook area, and three burn
 * emitters that follow fuel items or lumber-carrying entities inside that area. Each Update first
 * syncs the state. If the furnace is lit, Update then collects burnable targets into a ring of
 * emitter slots and positions and advances each occupied slot. Finally it clears every slot, so
 * targets must be found again next frame. Subclasses call EntityInitialize here and then replace
 * CookArea and the flame emitter placement.
 */
using System;
using System.Linq;
using Calratec.Database;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Models.Items;
using Calratec.Particles;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
using Calratec.World;
using DorleZa.Shared;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Models.Particle;
using DorleZa.Shared.Models.Particle.SpawnArea;
using ObteRa.Helpers;
using ObteRa.Models;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Helpers;
using Shared.Models.Items;

namespace Calratec.Entities.Controllers.Other;

[ControllerParameter("area_width", 16)]
[ControllerParameter("area_height", 16)]
public class BasicFurnaceController : AbstractController
{
    public static class States
    {
        public const int Off = -1;
        public const int On = 1;
    }
    
    private ParticleEmitter _emitter = null!;
    /// <summary>
    /// Three burn emitters, each paired with at most one entity and one world item for the current
    /// frame; when both are set, the entity decides the position.
    /// </summary>
    private (ParticleEmitter, EntityWrapper?, WorldItemModel?)[] _flameEmitters = null!;
    /// <summary>
    /// Ring index shared by both Assign methods and kept across frames, so assignments rotate
    /// through the slots.
    /// </summary>
    private int _flameEmitterIndex = 0;
    public RectangleF CookArea;
    public Vector3 FurnaceFlameEmitterPosition;
    public Vector3 FurnaceFlameEmitterSize;

    private AudioEvent? _audioEvent;
    
    public override void EntityUnload()
    {
        _audioEvent?.Unload();
    }

    public override void EntityInitialize()
    {
        OnServerSetState(States.Off);
        
        // A random start time makes furnaces placed together flicker out of phase.
        Timer = RandomHelper.NextFloat(Globals.ParticleRandom, 0, 10000);
        _emitter =  ParticleEmitterDataBase.GetNewParticleEmitter("furnace_flame");
        _flameEmitters = new (ParticleEmitter, EntityWrapper?, WorldItemModel?)[3];
        for(int i = 0; i < 3; i++)
        {
            _flameEmitters[i] = (ParticleEmitterDataBase.GetNewParticleEmitter("furnace_burn_item"), null, null);
        }
        
        int areaWidth = Parameters.GetInt("area_width", 16);
        int areaHeight = Parameters.GetInt("area_height", 16);
        
        Vector2 size = new(areaWidth, areaHeight);
        Vector2 pos = Entity.Position2 + TempState.CurrentlyUpdatingBuildingOffset.ToVector2();
        
        // The cook area is centred on the entity plus the building offset. At position (100, 50),
        // with no offset and the 16 by 16 default, it spans (92, 42) to (108, 58).
        CookArea = new RectangleF(pos - size / 2, size);
        
        // The flame emitter sits 4 units toward negative Y from the area centre, at the entity's
        // height, with a flat spawn box the size of the area.
        FurnaceFlameEmitterPosition = CookArea.Center.ToVector3Xy() + new Vector3(0,-4, Entity.PositionZ);
        FurnaceFlameEmitterSize = size.ToVector3Xyz(0);
    }

    public override void OnServerSetState(int state)
    {
        base.OnServerSetState(state);

        if (state == States.On)
        {
            Entity.Frame = 1;
            Entity.MaskRef.SetFlag(Shared.Entity.Components.Component.Light);
            
            // The audio event is created on the first switch on and reused afterwards; switching
            // off only stops it.
            if (_audioEvent == null)
            {
                _audioEvent = AudioEventFactory.CreateAudioEvent(new AudioEventArgs("event:/buildings/blacksmith/blacksmith_furnace_outside"));
            }
            _audioEvent?.Play();
        }
        else if(state == States.Off)
        {
            Entity.Frame = 0;
            Entity.MaskRef.RemoveFlag(Shared.Entity.Components.Component.Light);
            _audioEvent?.Stop(true);
        }
        
    }

    private void AssignFlameEmitterToEntity(EntityWrapper entity)
    {
        // The index advances before the write, so from index 0 the first target lands in slot 1.
        // Four fuel items in one frame go to slots 1, 2, 0 and 1, and the fourth replaces the
        // first.
        _flameEmitterIndex++;
        _flameEmitterIndex %= _flameEmitters.Length;

        _flameEmitters[_flameEmitterIndex].Item2 = entity;
    }
    
    private void AssignFlameEmitterToWorldItem(WorldItemModel worldItem)
    {
        _flameEmitterIndex++;
        _flameEmitterIndex %= _flameEmitters.Length;

        _flameEmitters[_flameEmitterIndex].Item3 = worldItem;
    }
    
    public override void Update(GameTime gameTime)
    {
        Timer += Entity.Fdt;

        _audioEvent?.SetPosition(Entity.Position + TempState.CurrentlyUpdatingBuildingOffset);
        _audioEvent?.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
        
        bool validAmountOfLumber = true;
        if (TempState.CurrentlyUpdatingBuilding != null)
        {
            Building building = TempState.CurrentlyUpdatingBuilding;
            
            // With this world flag on a volcanic-biome building, fuel items are left out;
            // CanCookEntity applies the same test to entities.
            if (WorldFlagsHelper.HasFlag(GameState.WorldFlags, $"worship_flag:volcanic_furnaces") && TempState.CurrentlyUpdatingBuilding.Model.BiomeCategory == "volcanic")
            {
                validAmountOfLumber = false;
            }
            
            
            // Only exact "on" and "off" change the state, and only when it differs; any other
            // value keeps the current state, while a missing parameter forces off. Without a
            // building being updated, the state is left alone.
            if (building.Model.Parameters.TryGetValue("furnace", out string? furnaceOnOff))
            {
                if (furnaceOnOff == "on" && State == States.Off)
                {
                    OnServerSetState(States.On);
                }
                else if (furnaceOnOff == "off" && State == States.On)
                {
                    OnServerSetState(States.Off);
                }
            }
            else
            {
                DefaultOff();
            }
        }

        if (State == States.On)
        {
            // The light is warm, with blue at a tenth of red and green, and all channels scale
            // with one flicker value.
            float tempColor = EffectHelper.FlickerHelper(Timer, 5, 0.2f, 1f);
            Entity.LightSourceColor = new Vector3(tempColor, tempColor, tempColor * 0.1f);
            TimeSystem.UpdateTimeBasedLight(Entity);
            // Each axis jitters from its own timer offset, so the light wanders instead of moving
            // along one diagonal.
            Entity.LightSourceOffset = new Vector3(0, 8, 8) + new Vector3(
                EffectHelper.FlickerHelper(Timer, 1, 1), EffectHelper.FlickerHelper(Timer + 123423, 1, 1), EffectHelper.FlickerHelper(Timer + 64323, 1, 1));
            
            
            ((CubeSpawnArea)_emitter.SpawnArea).SetSize(FurnaceFlameEmitterSize);
            _emitter.Position = FurnaceFlameEmitterPosition;
            // The flame emitter runs at half the frame time, which slows its particles compared
            // with the burn emitters.
            _emitter.Update(Entity.Fdt * 0.5f);

            
            if (validAmountOfLumber)
            {
                // World items are claimed before entities, so an entity given the same slot in
                // this frame takes over that slot's position.
                foreach (ClientWorldItemModel worldItem in GameState.WorldItems.Values)
                {
                    if (CookArea.Contains(worldItem.WorldItem.Position.ToVector2()))
                    {
                        if (Shared.Data.ItemDataBase.GetItemDataOrMissing(worldItem.WorldItem.DataId).Fuel != null)
                        {
                            AssignFlameEmitterToWorldItem(worldItem.WorldItem);
                        }    
                    }
                }
            }

            foreach (var entity in WorldHandler.GetEntitiesInRectangleArea(CookArea))
            {
                if (CanCookEntity(entity))
                {
                    AssignFlameEmitterToEntity(entity);
                }
            }
            
            for (int i = 0; i < _flameEmitters.Length; i++)
            {
                ParticleEmitter emitter = _flameEmitters[i].Item1;
                EntityWrapper? entity = _flameEmitters[i].Item2;
                if (entity != null && entity.Removed == false)
                {
                    emitter.Position = entity.Position + new Vector3(0, 4, 8);
                }
                else
                {
                    WorldItemModel? worldItem = _flameEmitters[i].Item3;
                    // A slot with no target is skipped, and its emitter is not advanced this
                    // frame.
                    if (worldItem == null)
                        continue;
                    emitter.Position = worldItem.Position + new Vector3(0, 4, 8);
                }
                
                _flameEmitters[i].Item1.Update(Entity.Fdt);
                // Clearing both targets after each update means a slot only burns while something
                // is found in the area during that frame.
                _flameEmitters[i].Item2 = null;
                _flameEmitters[i].Item3 = null;
            }
        }
    }

    private void DefaultOff()
    {
        if (State == States.On)
        {
            OnServerSetState(States.Off);
        }
    }
    
    public virtual bool CanCookEntity(EntityWrapper entity)
    {
        if (TempState.CurrentlyUpdatingBuilding != null && WorldFlagsHelper.HasFlag(GameState.WorldFlags, $"worship_flag:volcanic_furnaces") && TempState.CurrentlyUpdatingBuilding.Model.BiomeCategory == "volcanic")
        {
            return false;
        }
        
        var aggregate = entity.ConstructionMaterials;
        // An entity is cookable only when it carries a non-empty set of construction materials
        // with a positive lumber amount; a null, empty or lumber-free set gives false.
        if (aggregate is { IsEmpty: false})
        {
            if (entity.ConstructionMaterials.GetAmountForResource("resource:lumber") <= 0)
            {
                return false;
            }

            return true;
        }
        
        return false;
    }
}

/*
 * Plays combat, ammunition, aura, raid and furniture steps as Ann, the local client, with Bob as a
 * second client on a test server. Each test checks both what Bob is sent and what ServerGameState
 * ends up holding. Tests that need client-side entities swap GameState.EntitySystem for a fresh
 * one bridged by ClientEntitySystemBridge. They spawn doodads without controllers, attach
 * controllers by hand, and put the old system back in finally. TakeTheInventories and
 * EquipTheBagsFirstItem copy the server's inventories to the client and equip the bag's first
 * slot, pumping until the server shows the result, so the ammo and tool tests call them before any
 * shot or swing.
 */
using Calratec;
using Calratec.Database.Doodad;
using Calratec.Entities;
using Calratec.Entities.Bridge;
using Calratec.Entities.Controllers.Other;
using Calratec.GameModels;
using DorleZa.Shared;
using DorleZa.Shared.Forms;
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Furniture;
using ObteRa.MessageModels.PlayerCharacters;
using Shared.Combat;
using Shared.Entity.Components;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ObteRa;
using ObteRa.Database;
using ObteRa.Entities;
using ObteRa.MessageModels.Auras;
using ObteRa.MessageModels.Entities;
using ObteRa.MessageModels.Raids;
using ObteRa.MessageModels.Spell;
using Shared.Models.Auras;
using Shared;
using Shared.Aura.State;
using Shared.Data;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Helpers;
using Shared.Models.Items;
using Shared.Models.Skill;
using Tests.Calratec.Game;
using Tests.ObteRa;
using Tests.Shared;

namespace Tests.Calratec.Play;

/// <summary>
/// Runs one at a time with the other shared-data tests, since these tests replace and read static
/// client and server state.
/// </summary>
[Collection(SharedDataCollection.Name)]
public class CombatTests
{
    [Fact]
    public void TheEndOfAPartOfTheLocalPlayersCastReachesTheOtherPlayer()
    {
        using var server = new TestServer();
        using var ann = new PlayClient(server, "Ann");
        using var bob = PlayClient.JoinOther(server);

        // Cast id 7 and part 1 are sent as given and come back on Bob's side as the ushort and
        // short fields compared below.
        SpellService.SendRemoveCastSpell(7, 1, new Vector2(ann.Character.Position.X, ann.Character.Position.Y));

        var removed = bob.WaitForMessage<RemoveCastPlayerSpellMessage>("remove-spell-cast-player");
        Assert.Equal((ann.Login.PlayerId, (ushort)7, (short)1), (removed.PlayerId, removed.CastId, removed.Part));
    }

    [Fact]
    public void TheLocalPlayersCastIsCastOnTheServerSpendingItsArrowAndReachesTheOtherPlayer()
    {
        // The player's body on the server (its template) casts.
        EntityTemplateTests.LoadDoodads();
        // A stack of 5 arrows handed to PlayClient for Ann's character; the cast below should
        // leave 4 of them on the server.
        var arrows = new ItemInstanceModel("ammo:flint:arrow") { Id = Guid.NewGuid(), StackCount = 5 };
        using var server = new TestServer();
        using var ann = new PlayClient(server, "Ann", arrows);
        using var bob = PlayClient.JoinOther(server);
        var spell = SpellDataBase.GetSpellOrNull("ballista:straight")!;

        // The arrow stack is named by ItemInstanceId; the asserts expect that id on Bob's cast
        // message and one arrow gone from the server's stack.
        SpellService.SendCastPlayerSpell(new PlayerCastSpellMessage
        {
            CastSpellArgs = SpellManager.CreateSpellArgs(spell, null)!,
            CastingContext = new SpellCastingArgs
            {
                Position = ann.Character.Position, Direction = 0, CastingEntityId = ann.Character.EntityId, ItemInstanceId = arrows.Id, WorldId = ann.Character.WorldId,
            },
        });

        var cast = bob.WaitForMessage<OnSpellCastMessage>("spells-on-spell-cast");
        Assert.Equal(("ballista:straight", ann.Character.EntityId, arrows.Id), (cast.CastSpellArgs.SpellId, cast.CastContext.CastingEntityId, cast.ItemInstance!.Id));
        // 5 arrows less the one this cast spends leaves 4.
        Assert.Equal(4, ServerGameState.ItemInstances[arrows.Id].StackCount);
    }

    [Fact]
    public void AKnockbackOnTheClientMovesTheCreatureOnTheServerFromWhereTheClientSeesIt()
    {
        EntityTemplateTests.LoadDoodads();
        using var server = new TestServer(cheats: true);
        using var ann = new PlayClient(server, "Ann");
        using var bob = PlayClient.JoinOther(server);
        // Bob asks the server to spawn a rat 64 units along X from Ann; the spawn message gives
        // its server id and position.
        bob.Send("request-spawn-entity", new RequestSpawnEntityMessage { EntityBaseId = EntityIds.Rat, Position = ann.Character.Position + new Vector3(64, 0, 0), WorldId = ann.Character.WorldId });
        var rat = bob.WaitForMessage<ServerEntityModel>("spawn-entity");
        var system = GameState.EntitySystem;
        // A fresh client entity system, so the rat's copy made here lives apart from the game's
        // own system; the old one is put back in finally.
        GameState.EntitySystem = new EntitySystem(8) { Bridge = ClientEntitySystemBridge.Instance };
        try
        {
            // The client sees the rat a little further on than the server holds it.
            var seen = DoodadDatabaseManager.SpawnDoodad(rat.BaseId, GameState.EntitySystem, ignoreControllers: true)!;
            (seen.Id, seen.Position) = (rat.Id, rat.Position + new Vector3(32, 0, 0));

            // Knocks the client's copy 60 units along X over the standard knockback duration.
            SharedCombatHandler.ApplyKnockback(seen, new Vector3(60, 0, 0), SharedCombatHandler.StandardKnockbackDuration);

            // Pumps until the server's rat has moved past rat.Position.X + 32, the point where the
            // client held it when the knockback began.
            PlayClient.Pump(() => ServerGameState.Entities[rat.Id].Position.X > rat.Position.X + 32);
            // The range is measured from the client's copy, not the server's spawn point, so the
            // server's rat must end between the client's position and 16 units past it.
            Assert.InRange(ServerGameState.Entities[rat.Id].Position.X, seen.Position.X, seen.Position.X + 16);
        }
        finally
        {
            GameState.EntitySystem = system;
        }
    }

    [Fact]
    public void TheLocalPlayersWarDeclarationIsSpentOnlyOnceConfirmedAndStartsTheRaidOnItsTown()
    {
        EntityTemplateTests.LoadDoodads();
        var declaration = new ItemInstanceModel("wardeclaration:rats") { Id = Guid.NewGuid() };
        using var server = new TestServer();
        using var ann = new PlayClient(server, "Ann", declaration);
        using var bob = PlayClient.JoinOther(server);
        Guid townId = Guid.Empty;
        // The town id is read on the server side through TestServer.OnServer, so the raid's target
        // can be compared with it below.
        TestServer.OnServer(() => townId = TownTests.Town().Town.Model.Id);

        // Used from the bag, the client casts its spell (its confirmation asked), then confirms.
        SpellService.SendCastPlayerSpell(new PlayerCastSpellMessage
        {
            CastSpellArgs = SpellManager.CreateSpellArgs(SpellDataBase.GetSpellOrNull("spell:start_raid")!, null)!,
            CastingContext = new SpellCastingArgs
            {
                Position = ann.Character.Position, CastingEntityId = ann.Character.EntityId, ItemInstanceId = declaration.Id, WorldId = ann.Character.WorldId,
                OverrideSpellTypeArgs = declaration.Data.Usable!.SpellTypeArgs,
            },
        });
        RaidsService.Send_UseWarDeclaration(declaration.Id);

        var raid = bob.WaitForMessage<NewRaidMessage>("new-raid").RaidInstanceModel;
        Assert.Equal((townId, "raid:rats"), (raid.TargetTownId, raid.RaidDataId));
        // Slots can be null, hence item?.Id; none of the server's bag slots may still hold the
        // declaration once the raid has started.
        Assert.DoesNotContain(ServerGameState.Inventories[ann.Character.CharacterInventoryModel.InventoryId].InventorySlots, item => item?.Id == declaration.Id);
    }

    [Fact]
    public void AnAuraTheLocalPlayerPutsOnIsHeldByTheServerUntilTakenOffAndReachesTheOtherPlayer()
    {
        EntityTemplateTests.LoadDoodads();
        using var server = new TestServer();
        using var ann = new PlayClient(server, "Ann");
        using var bob = PlayClient.JoinOther(server);
        Guid body = ann.Character.EntityId;
        var info = AuraDataBase.GetAuraOrNull("aura:favour:dagger_movement_speed")!;
        var context = new ApplyAuraContext();
        // The base state comes from the server-side factory registered for the aura's type, fed
        // the aura's state args for an empty ApplyAuraContext.
        var state = ServerEntityAuraTypesDataBase.ServerEntityAuraTypeDataMap[info.AuraTypeId](info, context, info.GetStateArgs(context)).BaseState;
        List<(string id, AuraBaseState state)>? auras = null;

        AuraService.Send_ApplyEntityAura(new ApplyEntityAuraMessage { EntityId = body, AuraId = info.Id, State = state });
        Assert.Equal(info.Id, bob.WaitForMessage<ApplyEntityAuraMessage>("auras-apply-entity-aura").AuraId);
        // TryGetEntityAuras answers through a callback, so the pump waits until the callback has
        // set auras.
        AuraService.TryGetEntityAuras(body, response => auras = response);
        PlayClient.Pump(() => auras != null);
        Assert.Contains(auras!, aura => aura.id == info.Id);

        AuraService.Send_RemoveAuraFromEntity(new RemoveAuraFromEntity { EntityId = body, AuraId = info.Id });
        Assert.Equal(info.Id, bob.WaitForMessage<RemoveAuraFromEntity>("auras-remove-aura-from-entity").AuraId);
        // Cleared so the pump below waits for the new answer and not the one already held.
        auras = null;
        AuraService.TryGetEntityAuras(body, response => auras = response);
        PlayClient.Pump(() => auras != null);
        Assert.DoesNotContain(auras!, aura => aura.id == info.Id);
    }

    [Fact]
    public void ABedPlacedInFurnitureModeTakesTheLocalPlayersHitsOnlyInTheHittingModeEachAShareOfItsRequiredHits()
    {
        EntityTemplateTests.LoadDoodads();
        using var server = new TestServer();
        using var ann = new PlayClient(server, "Ann");
        using var bob = PlayClient.JoinOther(server);
        // Bob places a bed 32 units along X from Ann; the placed model gives its id, base and
        // controller parameters.
        bob.Get("get-place-furniture", new GetPlaceFurnitureMessage { FurnitureId = "bed", Position = ann.Character.Position + new Vector3(32, 0, 0), Rotation = 0, Alternate = 0, Style = 0, EntityId = Guid.NewGuid() });
        var placed = bob.WaitForMessage<FurniturePlacedMessage>("furniture-placed").Model;
        var system = GameState.EntitySystem;
        GameState.EntitySystem = new EntitySystem(8) { Bridge = ClientEntitySystemBridge.Instance };
        try
        {
            // The client holds the bed as placed, with its controller, and the local player's body.
            var bed = DoodadDatabaseManager.SpawnDoodad(placed.BaseId, GameState.EntitySystem, ignoreControllers: true)!;
            // The client's bed takes the server's id, so the damage it reports is for the server's
            // bed.
            bed.Id = placed.Id;
            bed.MaskRef.SetFlag(Component.Controller);
            bed.Controller = new BedController();
            // The BedController is attached with the placement's parameters and initialized before
            // any swing.
            bed.Controller.AttachEntity(bed, new Parameters(placed.Parameters!));
            bed.Controller.EntityInitialize();
            var body = GameState.EntitySystem.NewEntityWrapper()!;
            body.Id = ann.Character.EntityId;
            // Each swing deals 5 impact damage from the body with Ann's entity id to the bed.
            void Swing() => SharedCombatHandler.DoDamage(new DamageInfo(default, DamageSourceType.Melee, bed,
                new HitInfo { Damage = new DamageTypesArray { Impact = 5 }, Resisted = new DamageTypesArray() }, body, null, null, AttackType.Melee));

            Swing();
            Assert.Equal(90, bed.Health);
            // R turns the hitting mode on: a hit takes a third of the health (its required hits),
            // which the server and the other player hear of.
            KeyBindsTests.StartStandardMode();
            KeyBindsTests.Frame(Keys.R);
            Swing();
            Swing();
            // Two hits of 30 take the bed from 90 to 30; the NewHealth < 31 filter skips earlier
            // damage messages that carry more health.
            Assert.Equal(30, bob.WaitForMessage<DealDamageMessage>("entity-deal-damage", hit => hit.NewHealth < 31).NewHealth, 0.01f);
        }
        finally
        {
            (GameState.EntitySystem, GameState.FurnitureMode, Globals.Game, Content.DefaultTexture) = (system, false, null, null);
        }
    }

    [Fact]
    public void AVeinTakesTheLocalPlayersSwingOnlyWithThePickaxeForTheMiningSkillAndBrokenLeavesItsOreToCarry()
    {
        EntityTemplateTests.LoadDoodads();
        var pickaxe = new ItemInstanceModel("pickaxe:flint") { Id = Guid.NewGuid() };
        using var server = new TestServer(cheats: true);
        using var ann = new PlayClient(server, "Ann", pickaxe);
        using var bob = PlayClient.JoinOther(server);
        // The copper vein is spawned 32 units along X from Ann.
        bob.Send("request-spawn-entity", new RequestSpawnEntityMessage { EntityBaseId = EntityIds.CopperVeinGuid, Position = ann.Character.Position + new Vector3(32, 0, 0), WorldId = ann.Character.WorldId });
        var spawned = bob.WaitForMessage<ServerEntityModel>("spawn-entity");
        var system = GameState.EntitySystem;
        GameState.EntitySystem = new EntitySystem(8) { Bridge = ClientEntitySystemBridge.Instance };
        // The local player as the join lists it, with the skills that a new character is made with.
        GameState.PlayerCharacters[ann.Login.PlayerId] = GameState.LocalPlayer.Character;
        // The mining skill is made fresh and kept in mining, so its CurrentExperience can be read
        // after each swing.
        var mining = GameState.LocalPlayer.Character.Character.Skills.CharacterSkills["skill:mining"] = new CharacterSkill("skill:mining");
        try
        {
            // The client holds the vein with the controller that its doodad names, and the body.
            var named = (ControllerFormValue)DoodadDatabaseManager.BaseDoodads[spawned.BaseId].EntityComponents["Controller"].Fields["Controller"].Value!;
            // Initialize runs before ControllerMap is read at the lookup below.
            ClientEntityControllerLoader.Initialize();
            var vein = DoodadDatabaseManager.SpawnDoodad(spawned.BaseId, GameState.EntitySystem, ignoreControllers: true)!;
            (vein.Id, vein.Position) = (spawned.Id, spawned.Position);
            // Marks the vein as having a controller before the controller is assigned and
            // attached.
            vein.MaskRef.SetFlag(Component.Controller);
            vein.Controller = (AbstractController)Activator.CreateInstance(ClientEntityControllerLoader.ControllerMap[named.Name])!;
            vein.Controller.AttachEntity(vein, new Parameters(named.Parameters));
            vein.Controller.EntityInitialize();
            var body = DoodadDatabaseManager.SpawnDoodad(EntityIds.PlayerBaseEntityGuid, GameState.EntitySystem, ignoreControllers: true)!;
            // The body takes Ann's entity id, so the swings come from the entity the server knows
            // as her body.
            body.Id = ann.Character.EntityId;
            // Its stats made ready, as the client's making of a player's body does (PlayerManager).
            body.Stats.OnLoad();
            // The client needs the inventories before EquipTheBagsFirstItem can move the pickaxe
            // out of the bag.
            TakeTheInventories(ann);
            // A swing of the bare hand's cone (a blunt effect: no effects' sprite sheets are loaded here).
            void Swing() => SharedCombatHandler.DoDamage(new DamageInfo(new DamageVfx { Type = DamageVfxType.Bludgeoning }, DamageSourceType.Melee, vein,
                new HitInfo { Damage = new DamageTypesArray { Impact = 5 }, Resisted = new DamageTypesArray() }, body, null, null, AttackType.Melee));

            // Bare-handed (the pickaxe in the bag), the swing takes nothing, on either side.
            Swing();
            // All three stay as they were: health 10 on the client and in Bob's message, and no
            // mining experience.
            Assert.Equal((10, 10, 0), (vein.Health, bob.WaitForMessage<DealDamageMessage>("entity-deal-damage").NewHealth, mining.CurrentExperience));

            // With the pickaxe (its power, as an equipment change reckons the body's stats), the
            // swing takes the pickaxe's damage for the mining skill.
            EquipTheBagsFirstItem(ann, 10);
            SharedEntityAuraManager.CalculateState(body);
            Swing();
            // The swing takes 0.6 from 10, leaving 9.4, and the mining skill gains the same 0.6 as
            // experience.
            Assert.Equal(9.4f, vein.Health, 0.001f);
            Assert.Equal(0.6f, mining.CurrentExperience, 0.001f);
            // NewHealth < 10 skips the bare-hand swing's message, which carried 10.
            Assert.Equal(9.4f, bob.WaitForMessage<DealDamageMessage>("entity-deal-damage", hit => hit.NewHealth < 10).NewHealth, 0.001f);

            // Hit down by the other player's client, it leaves its ore where it stood, a copper to carry.
            bob.Send("entity-deal-damage", new DealDamageMessage { VictimId = vein.Id, Damage = 9.4f, BeforeHealth = 9.4f, NewHealth = 0,
                HitInfo = new HitInfo { Damage = new DamageTypesArray { Impact = 9.4f }, Resisted = new DamageTypesArray() } });
            // Bob's 9.4 damage takes the vein from 9.4 to 0; the filter skips the vein's own spawn
            // message by its id.
            var ore = bob.WaitForMessage<ServerEntityModel>("spawn-entity", model => model.Id != spawned.Id);
            // The ore's base is the first copper ore id, and it stands at the vein's spawn
            // position.
            Assert.Equal((EntityIds.CopperOreGuids[0], spawned.Position), (ore.BaseId, ore.Position));
            // The ore holds one copper as construction material, and the next line checks that it
            // can be carried.
            Assert.Equal(1, ServerGameState.Entities[ore.Id].EntityWrapper!.ConstructionMaterials.GetAmountForResource("resource:copper"));
            Assert.True(ServerGameState.Entities[ore.Id].EntityWrapper!.Carriable);
        }
        finally
        {
            GameState.EntitySystem = system;
            // Clears the entry put in PlayerCharacters above.
            GameState.PlayerCharacters.Clear();
        }
    }

    [Fact]
    public void ABowsAndACrossbowsShotsFindTheFlintArrowsOnlyInTheAmmoSlot()
    {
        var arrows = new ItemInstanceModel("ammo:flint:arrow") { Id = Guid.NewGuid(), StackCount = 5 };
        using var server = new TestServer();
        using var ann = new PlayClient(server, "Ann", arrows);

        // With the arrows still in the bag, no bow ammo is found.
        Assert.False(PlayerEquipmentHelper.LocalPlayerHasAmmoOfType(WeaponTypeEnum.Bow));
        EquipTheArrows(ann);

        Assert.True(PlayerEquipmentHelper.LocalPlayerHasAmmoOfType(WeaponTypeEnum.Bow, 3));
        Assert.Equal(arrows.Id, PlayerEquipmentHelper.GetFirstLocalPlayerAmmoOfType(WeaponTypeEnum.Bow).Id);
        // The same flint arrows are returned for the crossbow as for the bow, while javelins find
        // none.
        Assert.Equal(arrows.Id, PlayerEquipmentHelper.GetFirstLocalPlayerAmmoOfType(WeaponTypeEnum.Crossbow).Id);
        Assert.False(PlayerEquipmentHelper.LocalPlayerHasAmmoOfType(WeaponTypeEnum.Javelin));
    }

    [Fact]
    public void AnArrowTheLocalPlayersShotSpendsIsSpentOnTheServer()
    {
        var arrows = new ItemInstanceModel("ammo:flint:arrow") { Id = Guid.NewGuid(), StackCount = 5 };
        using var server = new TestServer();
        using var ann = new PlayClient(server, "Ann", arrows);
        EquipTheArrows(ann);

        // As a crossbow's shot (ShootingState) and a bow's volley (BowSecondaryState) spend them.
        ItemInstanceManager.Expend(PlayerEquipmentHelper.GetFirstLocalPlayerAmmoOfType(WeaponTypeEnum.Crossbow), 1);
        // Waits until the server has the stack at 5 − 1 = 4 before the next spend, so the two
        // spends reach it in order.
        PlayClient.Pump(() => ServerGameState.ItemInstances[arrows.Id].StackCount == 4);
        ItemInstanceManager.ExpendAmmo([PlayerEquipmentHelper.GetFirstLocalPlayerAmmoOfType(WeaponTypeEnum.Bow)], 4, WeaponTypeEnum.Bow);

        // Spending the remaining 4 empties the stack, so the server no longer holds the instance
        // at all, and no equipment slot holds it either.
        PlayClient.Pump(() => !ServerGameState.ItemInstances.ContainsKey(arrows.Id));
        Assert.DoesNotContain(ServerGameState.Inventories[ann.Character.CharacterInventoryModel.EquipmentInventoryId].InventorySlots, item => item != null && item.Id == arrows.Id);
    }

    /// <summary>
    /// The client takes the character's inventories from the server, as its login does, and equips
    /// the arrows from the bag's first slot, as a right-click there does.
    /// </summary>
    private static void EquipTheArrows(PlayClient ann)
    {
        // Bag and equipment inventories must be on the client before the equip step reads them.
        TakeTheInventories(ann);
        // The pump inside waits on equipment slot 11 for the arrows; the pickaxe test waits on
        // slot 10.
        EquipTheBagsFirstItem(ann, 11);
    }

    /// <summary>
    /// Requests the character's bag and equipment inventories, pumps until the callback has set
    /// got, then registers both with the client's inventory controller, bag first.
    /// </summary>
    private static void TakeTheInventories(PlayClient ann)
    {
        GetCharacterInventoryResponse? got = null;
        PlayerCharactersService.GetAndListenCharacterInventory(new GetCharacterInventoryMessage { PlayerCharacterId = ann.Character.EntityId }, response => got = response);
        PlayClient.Pump(() => got != null);
        SimpleInventoryController.SyncRegisterOrUpdateActiveInventory(got!.InventoryModel);
        SimpleInventoryController.SyncRegisterOrUpdateActiveInventory(got.EquipmentInventoryModel);
    }

    /// <summary>
    /// Equips bag slot 0 into the equipment inventory on the client and asserts that TryEquip
    /// accepts it. It then pumps until the server's equipmentSlot is filled, so callers can act on
    /// the server's state at once.
    /// </summary>
    private static void EquipTheBagsFirstItem(PlayClient ann, int equipmentSlot)
    {
        var inventories = ann.Character.CharacterInventoryModel;
        Assert.True(EquipmentManager.TryEquip(inventories.InventoryId, 0, inventories.EquipmentInventoryId));
        PlayClient.Pump(() => ServerGameState.Inventories[inventories.EquipmentInventoryId].InventorySlots[equipmentSlot] != null);
    }
}

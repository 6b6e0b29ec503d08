/*
 * Loads client-side display data into static databases and offers an ImGui hot-reload panel that
 * empties and refills them while the program runs. SetupClientData fills each client database from
 * its own Setup method, with particles read through the content loader. ClearAllClientDataBases
 * empties the client maps. CreateImGui draws buttons that pair a Clear with the matching Add,
 * either for one database or in bulk, for client, shared and server-shared data. The databases are
 * static, so a reload changes state that every reader sees, and each button calls Clear before Add
 * so the refilled map holds only the freshly built definitions.
 */
using System.Collections.Generic;
using Calratec.Database;

namespace Calratec.Data;

public partial class ClientDataSetup
{
  /// <summary>
  /// Adds the loaded particles without emptying ParticleDataBase first. The Particle button in
  /// CreateImGui clears the map itself before it makes the same AddParticles call.
  /// </summary>
  public static void ParticleSetup()
  {
    ParticleDataBase.AddParticles(SetupParticles());
  }

  /// <summary>
  /// The particle definitions of the content database (db/particles/particles), beside the
  /// emitters of db/particle_emitters that pick them; none when the content holds no such table.
  /// </summary>
  private static List<Particle> SetupParticles() =>
    DorleZa.Shared.Content.Load<List<Particle>>("db/particles/particles") ?? [];

  /// <summary>
  /// Each database is filled by passing the list from its matching Setup method to that database's
  /// Add call. Nothing is cleared here, so calling this a second time adds into maps that already
  /// hold entries; the All Client button runs ClearAllClientDataBases first.
  /// </summary>
  public static void SetupClientData()
  {
    ParticleSetup();
    DebrisParticleDataBase.AddData(SetupDebrisParticles());
    ProjectileDisplayDataBase.Add(SetupProjectileDisplayData());
    IconDataBase.AddIcons(SetupIcons());
    CharacterDisplayDataBase.AddCharacterDisplayData(SetupCharacterDisplayData());
    VfxSpritesAnimationDataBase.AddVfxSpriteAnimations(SetupVfxSpritesAnimations());
    VfxSpacAnimationDataBase.AddVfxSpacAnimations(SetupSpacVfx());
    CropDisplayDataBase.Add(SetupCropDisplays());

    AuraDisplayInfoDataBase.AddAuraDisplayInfo(SetupAuraDisplayInfo());

    EntityAuraTypesDataBase.AddEntityAuraTypes(SetupEntityAuraTypes());

    SpellTypesDataBase.AddSpellTypes(SetupSpellTypes());

    JobDisplayDataBase.AddJobDisplayData(SetupJobDisplayData());

    MusicGroupDataBase.AddMusicGroupData(SetupMusicGroupData());

    ClientWeatherDatabase.AddWeatherDatas(SetupClientWeatherData());

    AmbienceTracksDataBase.AddAmbienceTracks(SetupAmbienceTrackData());
    
    MusicTracksDataBase.AddMusicTracks(SetupMusicTrackData());
  }

  /// <summary>
  /// Clears the backing maps of fifteen databases directly, in the same order SetupClientData fills
  /// them. It is used by the All Client button right before SetupClientData.
  /// </summary>
  public static void ClearAllClientDataBases()
  {
    ParticleDataBase.ParticleDataMap.Clear();
    DebrisParticleDataBase.DataMap.Clear();
    ProjectileDisplayDataBase.DisplayDataMap.Clear();
    IconDataBase.IconDataMap.Clear();
    CharacterDisplayDataBase.DisplayDataMap.Clear();
    VfxSpritesAnimationDataBase.AnimationDataMap.Clear();
    VfxSpacAnimationDataBase.AnimationDataMap.Clear();
    CropDisplayDataBase.DisplayDataMap.Clear();
    AuraDisplayInfoDataBase.DataMap.Clear();
    EntityAuraTypesDataBase.EntityAuraTypeDataMap.Clear();
    SpellTypesDataBase.SpellTypeDataMap.Clear();
    JobDisplayDataBase.JobDisplayDataMap.Clear();
    MusicGroupDataBase.MusicGroupDataMap.Clear();
    ClientWeatherDatabase.Data.Clear();
    AmbienceTracksDataBase.AmbienceTracksDataMap.Clear();
  }

  /// <summary>
  /// Immediate-mode UI: every button is re-declared on each call, and ImGui.Button returns true
  /// only on the call where it registers a click. The reload inside that if block therefore runs
  /// once per click.
  /// </summary>
  public static void CreateImGui()
  {
    ImGuiNET.ImGui.SeparatorText("Welcome to the Hot Reload Zone!");
    if (ImGuiNET.ImGui.Button("Validate Data"))
    {
      // Both validation flags are false here. The second button sets both to true, and its label
      // ties that to leaving out droptables and icons.
      ValidateData(false, false);
    }

    if (ImGuiNET.ImGui.Button("Validate Data (except droptables and icons)"))
    {
      ValidateData(true, true);
    }


    // TreeNode returns true only while the section is expanded. Its buttons are drawn and can act
    // only then, and TreePop is called only inside this branch.
    if (ImGuiNET.ImGui.TreeNode("Client"))
    {
      if (ImGuiNET.ImGui.Button("All Client"))
      {
        ClearAllClientDataBases();
        // The order matters: clearing first means SetupClientData refills these maps from empty
        // rather than adding on top of the old entries.
        SetupClientData();
      }

      if (ImGuiNET.ImGui.Button("Particle"))
      {
        ParticleDataBase.ParticleDataMap.Clear();
        ParticleDataBase.AddParticles(SetupParticles());
      }

      if (ImGuiNET.ImGui.Button("DebrisParticles"))
      {
        DebrisParticleDataBase.DataMap.Clear();
        DebrisParticleDataBase.AddData(SetupDebrisParticles());
      }

      if (ImGuiNET.ImGui.Button("ProjectileDisplay"))
      {
        ProjectileDisplayDataBase.DisplayDataMap.Clear();
        ProjectileDisplayDataBase.Add(SetupProjectileDisplayData());
      }

      if (ImGuiNET.ImGui.Button("Icon"))
      {
        IconDataBase.IconDataMap.Clear();
        IconDataBase.AddIcons(SetupIcons());
      }

      if (ImGuiNET.ImGui.Button("CharacterDisplay"))
      {
        CharacterDisplayDataBase.DisplayDataMap.Clear();
        CharacterDisplayDataBase.AddCharacterDisplayData(SetupCharacterDisplayData());
      }

      if (ImGuiNET.ImGui.Button("VfxSpritesAnimation"))
      {
        VfxSpritesAnimationDataBase.AnimationDataMap.Clear();
        VfxSpritesAnimationDataBase.AddVfxSpriteAnimations(SetupVfxSpritesAnimations());
      }

      if (ImGuiNET.ImGui.Button("VfxSpacAnimation"))
      {
        VfxSpacAnimationDataBase.AnimationDataMap.Clear();
        VfxSpacAnimationDataBase.AddVfxSpacAnimations(SetupSpacVfx());
      }

      if (ImGuiNET.ImGui.Button("CropDisplayData"))
      {
        CropDisplayDataBase.DisplayDataMap.Clear();
        CropDisplayDataBase.Add(SetupCropDisplays());
      }

      if (ImGuiNET.ImGui.Button("AuraDisplayInfo"))
      {
        AuraDisplayInfoDataBase.DataMap.Clear();
        AuraDisplayInfoDataBase.AddAuraDisplayInfo(SetupAuraDisplayInfo());
      }

      if (ImGuiNET.ImGui.Button("EntityAuraTypes"))
      {
        EntityAuraTypesDataBase.EntityAuraTypeDataMap.Clear();
        EntityAuraTypesDataBase.AddEntityAuraTypes(SetupEntityAuraTypes());
      }

      if (ImGuiNET.ImGui.Button("SpellTypes"))
      {
        SpellTypesDataBase.SpellTypeDataMap.Clear();
        SpellTypesDataBase.AddSpellTypes(SetupSpellTypes());
      }

      if (ImGuiNET.ImGui.Button("JobDisplayData"))
      {
        JobDisplayDataBase.JobDisplayDataMap.Clear();
        JobDisplayDataBase.AddJobDisplayData(SetupJobDisplayData());
      }

      if (ImGuiNET.ImGui.Button("MusicGroup"))
      {
        MusicGroupDataBase.MusicGroupDataMap.Clear();
        MusicGroupDataBase.AddMusicGroupData(SetupMusicGroupData());
      }

      if (ImGuiNET.ImGui.Button("ClientWeatherData"))
      {
        ClientWeatherDatabase.Data.Clear();
        ClientWeatherDatabase.AddWeatherDatas(SetupClientWeatherData());
      }

      // Closes the tree node that TreeNode opened. ImGui requires exactly one TreePop for each
      // TreeNode that returned true, so this call stays inside the if block.
      ImGuiNET.ImGui.TreePop();
    }


    if (ImGuiNET.ImGui.TreeNode("Shared"))
    {
      if (ImGuiNET.ImGui.Button("All Shared"))
      {
        // Rebuilds every shared database in one step, then re-registers the server's quest
        // handlers. The quest handlers run last, after the shared data has been set up again.
        Shared.Data.SharedDataSetup.ClearSharedDataBases();
        Shared.Data.SharedDataSetup.Setup();
        ObteRa.Data.ServerDataSetups.ServerDataSetup.SetupQuestHandlers();
      }

      if (ImGuiNET.ImGui.Button("TileData"))
      {
        // The single Clear comes before both adds because ground tiles and structure tiles go into
        // the same database. Clearing between the two adds would wipe the ground tiles.
        Shared.Data.TileDataBase.Clear();
        Shared.Data.TileDataBase.AddData(Shared.Data.SharedDataSetup.SetupGroundTileData());
        Shared.Data.TileDataBase.AddData(Shared.Data.SharedDataSetup.SetupStructureTileData());
      }

      if (ImGuiNET.ImGui.Button("EntityStats & Status Types"))
      {
        // Both maps are emptied before any add. The three stat sets (citizen, world and entity)
        // then accumulate in the one EntityStatsDataBase map, while the aura status types refill
        // their own map.
        Shared.Data.EntityStatsDataBase.DataMap.Clear();
        Shared.Data.AuraStatusTypeDataBase.DataMap.Clear();
        Shared.Data.EntityStatsDataBase.AddStatDefinitions(Shared.Data.SharedDataSetup.SetupCitizenStats());
        Shared.Data.EntityStatsDataBase.AddStatDefinitions(Shared.Data.SharedDataSetup.SetupWorldStats());
        Shared.Data.EntityStatsDataBase.AddStatDefinitions(Shared.Data.SharedDataSetup.SetupEntityStats());
        Shared.Data.AuraStatusTypeDataBase.AddData(Shared.Data.SharedDataSetup.SetupAuraStatusTypes());
      }

      if (ImGuiNET.ImGui.Button("EntityAuras"))
      {
        Shared.Data.AuraDataBase.AuraDataMap.Clear();
        Shared.Data.AuraDataBase.AddData(Shared.Data.SharedDataSetup.SetupEntityAuras());
      }

      if (ImGuiNET.ImGui.Button("ItemAuras"))
      {
        Shared.Data.ItemAuraDataBase.AuraDataMap.Clear();
        Shared.Data.ItemAuraDataBase.AddData(Shared.Data.SharedDataSetup.SetUpItemAuras());
      }

      if (ImGuiNET.ImGui.Button("WorldStatAuras"))
      {
        Shared.Data.WorldStatAurasDataBase.DataMap.Clear();
        Shared.Data.WorldStatAurasDataBase.AddData(Shared.Data.SharedDataSetup.SetupWorldStatAuras());
      }

      if (ImGuiNET.ImGui.Button("SpellData"))
      {
        Shared.Data.SpellDataBase.DataMap.Clear();
        Shared.Data.SpellDataBase.AddData(Shared.Data.SharedDataSetup.SetupSpells());
      }

      if (ImGuiNET.ImGui.Button("GodsData"))
      {
        Shared.Data.GodsDataBase.DataMap.Clear();
        Shared.Data.GodsDataBase.AddGods(Shared.Data.SharedDataSetup.SetupGods());
      }

      if (ImGuiNET.ImGui.Button("BuildingDatas"))
      {
        Shared.Data.BuildingDataBase.BuildingDataMap.Clear();
        Shared.Data.BuildingDataBase.AddBuildings(Shared.Data.SharedDataSetup.SetupBuildings());
      }

      if (ImGuiNET.ImGui.Button("ConstructionDatas"))
      {
        Shared.Data.ConstructionDataBase.DataMap.Clear();
        Shared.Data.ConstructionDataBase.AddConstructions(Shared.Data.SharedDataSetup.SetupConstructions());
      }

      if (ImGuiNET.ImGui.Button("ConstructionsGroupData"))
      {
        Shared.Data.ConstructionsGroupDataBase.ConstructionsGroupDataMap.Clear();
        Shared.Data.ConstructionsGroupDataBase.AddData(Shared.Data.SharedDataSetup.SetupConstructionsGroups());
      }

      if (ImGuiNET.ImGui.Button("Items"))
      {
        Shared.Data.ItemDataBase.DataMap.Clear();
        // The new item definitions are added before the item instances are reloaded. That way the
        // instance reload on the next line runs against the refreshed ItemDataBase.
        Shared.Data.ItemDataBase.AddItems(Shared.Data.SharedDataSetup.SetupItems());
        Calratec.GameModels.Controllers.SimpleInventoryController.ReloadItemInstances();
        // The server-side handler is passed as a delegate to DoBetweenServerUpdates instead of
        // being called here. It runs at that point in the server's update cycle rather than in the
        // middle of drawing the UI.
        Calratec.DebugTools.DebugTool.DoBetweenServerUpdates(ObteRa.ServerControllers.ItemInstanceSController.BeforeWorldGameStateLoaded);
      }

      if (ImGuiNET.ImGui.Button("ShopData"))
      {
        Shared.Data.ShopDataBase.ShopDataMap.Clear();
        Shared.Data.ShopDataBase.AddData(Shared.Data.SharedDataSetup.SetupShops());
      }

      if (ImGuiNET.ImGui.Button("WorldOrdinancesData"))
      {
        Shared.Data.WorldOrdinancesDataBase.DataMap.Clear();
        Shared.Data.WorldOrdinancesDataBase.AddWorldOrdinances(Shared.Data.SharedDataSetup.SetupWorldOrdinances());
      }

      if (ImGuiNET.ImGui.Button("BlessingsData"))
      {
        Shared.Data.BlessingsDataBase.DataMap.Clear();
        Shared.Data.BlessingsDataBase.AddBlessings(Shared.Data.SharedDataSetup.SetupBlessings());
      }

      if (ImGuiNET.ImGui.Button("OfferingData"))
      {
        Shared.Data.OfferingDataBase.OfferingDataMap.Clear();
        Shared.Data.OfferingDataBase.AddOfferings(Shared.Data.SharedDataSetup.SetupOfferings());
      }

      if (ImGuiNET.ImGui.Button("WorshipUnlocksData"))
      {
        Shared.Data.WorshipUnlocksDataBase.DataMap.Clear();
        Shared.Data.WorshipUnlocksDataBase.AddWorshipUnlocks(Shared.Data.SharedDataSetup.SetupWorshipUnlocks());
      }

      if (ImGuiNET.ImGui.Button("SkillsData"))
      {
        Shared.Data.SkillsDataBase.DataMap.Clear();
        Shared.Data.SkillsDataBase.AddData(Shared.Data.SharedDataSetup.SetupSkills());
      }

      if (ImGuiNET.ImGui.Button("FavourData"))
      {
        Shared.Data.FavourDataBase.DataMap.Clear();
        Shared.Data.FavourDataBase.AddFavours(Shared.Data.SharedDataSetup.SetupFavours());
      }

      if (ImGuiNET.ImGui.Button("DecorationsData"))
      {
        Shared.Data.DecorationsDataBase.DecorationDataMap.Clear();
        Shared.Data.DecorationsDataBase.AddData(Shared.Data.SharedDataSetup.SetupDecorations());
      }

      if (ImGuiNET.ImGui.Button("RaidData"))
      {
        Shared.Data.RaidDataBase.DataMap.Clear();
        Shared.Data.RaidDataBase.AddData(Shared.Data.SharedDataSetup.SetupRaids());
      }

      if (ImGuiNET.ImGui.Button("BiomeCategoryData"))
      {
        Shared.Data.BiomeCategoryDataBase.DataMap.Clear();
        Shared.Data.BiomeCategoryDataBase.AddData(Shared.Data.SharedDataSetup.SetupBiomeCategories());
      }

      if (ImGuiNET.ImGui.Button("Furniture"))
      {
        // FurnitureDataBase is emptied through its own Clear method rather than through a public
        // map, and it is refilled from FurnitureDataSetup instead of SharedDataSetup.
        Shared.Data.Furniture.FurnitureDataBase.Clear();
        Shared.Data.Furniture.FurnitureDataBase.AddData(Shared.Data.Furniture.FurnitureDataSetup.SetupFurniture());
      }



      ImGuiNET.ImGui.TreePop();
    }

    if (ImGuiNET.ImGui.TreeNode("Server.Shared"))
    {
      if (ImGuiNET.ImGui.Button("Directional Offsets"))
      {
        // This is the only button that calls a single update method with no Clear step before it.
        ObteRa.Data.SharedDataSetups.ServerDataSetup_DirectionalOffsets.UpdateDirectionalOffsets();
      }
      ImGuiNET.ImGui.TreePop();
    }
  }
}

// Writes the doodad database (db/doodads: doodads.cdb and one .cdx file per doodad, as the editor's
// DoodadDatabaseWriter writes them) and the sprite animation database (db/spacs/spacs.xnb, the
// content that CdbSpacReader reads) that the game loads: blank placeholders, no art, carrying only
// what the code reads. Each entity doodad holds the components that its controllers read, in the
// component records the game registers (ComponentFieldFormReader.ComponentRecords, and the
// controller's record); each animation of the player's collection has blank frames. To add an
// entry, add it to the lists below and run, from the repository's root:
//     dotnet run 004_Calratec/Content/placeholders/databases.cs
#:project ../../../002_ObteRa/ObteRa.csproj
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;
using Shared.Models.Stats;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework.Graphics;
using DorleZa.Shared.Collision;
using DorleZa.Shared.EntityComponentStuff;
using DorleZa.Shared.Forms;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.Serialization;
using DorleZa.Shared.Storage;
using Shared;
using Shared.Combat;
using Shared.Entity.Aggro;
using Shared.Entity.Components;
using Shared.Entity.Loading;
using Shared.Models.Construction;
using Shared.Models.DropTables;
using static ObteRa.World.Generation.BiomeGenerators.DesertBiomeEntityGenerator;
using static ObteRa.World.Generation.BiomeGenerators.VolcanicBiomeEntityGenerator;

string db = Path.GetFullPath(Path.Combine(Here(), "..", "db"));
EntityComponentsHelper.Load(ComponentFieldFormReader.ComponentRecords());

var doodads = new DoodadDatabase();
// The player's body: the client spawns the local player from it; it carries what it lifts (the
// Carrier record), which rides 24 above it.
// It moves by the terminal's `speed` default acceleration scale, its ground friction keeping
// 1e-16 of its speed a second, and has 100 energy, 20 of it back a second, for its dashes, shield
// and spells (stand-ins: the data names none, and the energy stat's default is none).
var playerStats = new EntityStats();
playerStats.SetBaseStats(new() { ["Energy"] = 100, ["EnergyRegeneration"] = 20 });
doodads.AddDoodad(Doodad(EntityIds.PlayerBaseEntityGuid, "player", "entities",
    Controller(),
    Record("General", ("Friction", 1e-16), ("AccelerationScale", 2560f)),
    Record("Collision", ("Shape", new CollisionCircle(6) { Height3D = 24 })),
    Record("Health"),
    Record("Stats", ("Stats", playerStats)),
    Record("Faction", ("FactionMask", FactionMask.Player)), Record("Carrier")));
// What a new world places (world generation's EntityIds): trees and stones are hit down for their
// resource (Gatherable), bushes broken for a wood stick (their DropTable).
doodads.AddDoodad(Doodad(EntityIds.TreeEntityGuid, "tree", "flora", Tree()));
doodads.AddDoodad(Doodad(EntityIds.BushGuid, "bush", "flora", Bush()));
doodads.AddDoodad(Doodad(EntityIds.BigBushGuid, "big_bush", "flora", Collision(10, 24), Health(5), Sticks()));
// Stones, lumber and creatures are 16 high: a spell's bolt (11 to 31 above the ground) and a
// sword's cone (1 to 21) reach them.
doodads.AddDoodad(Doodad(EntityIds.StoneResourceEntityGuid, "stone", "resources", [Collision(5, 16), Health(10), .. Carriable("resource:stone"), Gatherable("resource:stone")]));
// Flint, which lies near water: lifted, carried and thrown as the stone is (FlintController).
doodads.AddDoodad(Doodad(EntityIds.FlintEntityGuid, "flint", "resources", [Controller("flint"), Collision(5, 16), .. Carriable("resource:flint")]));
// The plainest one of each kind that a job needs: a resource pile to grab and carry (the lumber a
// tree leaves), a creature of the spawn tables, a loot chest, a vehicle, the starting
// construction, a town citizen and a wild one (the player opens the chest and talks to them: the
// Interact record).
doodads.AddDoodad(Doodad(EntityIds.LumberResourceEntityGuid, "lumber", "resources", [Collision(5, 16), .. Carriable("resource:lumber")]));
doodads.AddDoodad(Doodad(EntityIds.Rat, "rat", "creatures", Controller("rat"), Collision(5, 16), Health(10)));
doodads.AddDoodad(Doodad(EntityIds.LootChestMinor, "loot_chest_minor", "furniture", Controller("lootablechest"), Collision(8, 12), Record("Interact")));
// A dungeon room's chest (the rooms' placeholder map places one) and a boss's.
doodads.AddDoodad(Doodad(EntityIds.LootChestMajor, "loot_chest_major", "furniture", Controller("lootablechest"), Collision(8, 12), Record("Interact")));
// The go kart moves by the terminal speed's default acceleration scale, as the player does.
doodads.AddDoodad(Doodad(Guid.Parse("6f0f3d4e-8a51-4c7e-9d3b-2c1e5a7b9d10"), "go_kart", "vehicles", Controller("gokart", "servergokart"),
    Record("General", ("AccelerationScale", 2560f)), Collision(8, 12), Record("Interact")));
doodads.AddDoodad(Doodad(EntityIds.WorkbenchGuid, "workbench", "furniture", Controller("workbench"), Collision(8, 12), Record("Interact")));
doodads.AddDoodad(Doodad(EntityIds.GenericCitizenBaseId, "citizen", "citizens", Controller("citizen"), Collision(6, 24), Health(10), Record("Interact")));
doodads.AddDoodad(Doodad(EntityIds.WildCitizen, "wild_citizen", "citizens", Controller("wildcitizen"), Collision(6, 24), Health(10), Record("Interact")));
// What the other jobs name: a creature with a server controller (the snake of the spawn tables), the
// boss of the first boss data (no stats record, whose health stat, 50 by default, would stand for
// its 225 and its fight's scaling).
// The snake goes for a player within 5 tiles (and loses it beyond 10) and bites (the spell its
// server controller names) within a tile, which its body and a player's leave room for; it moves
// at the acceleration scale that the terminal's speed command names its default (2560), with the
// player's stand-in ground friction (with none its speed grew with each update's length). Its health
// stat, as the raiders' below, is its 10 health (the stat's default would make it 50).
var raiderStats = new EntityStats();
raiderStats.SetBaseStats(new() { ["Health"] = 10 });
doodads.AddDoodad(Doodad(EntityIds.Snake, "snake", "creatures", Controller("snake", "serversnake", parameters: ("attack_range", "16")), Record("General", ("Friction", 1e-16), ("AccelerationScale", 2560f)), Collision(5, 16), Health(10), Record("Stats", ("Stats", raiderStats)),
    Record("Faction", ("FactionMask", FactionMask.WildlifePredator)), Record("Aggressive", ("AggroField", new CircularAggroField(5, 10, 5)))));
doodads.AddDoodad(Doodad(EntityIds.OwlOfMinerva, "minervas_owl", "bosses", Controller("minervasowlboss", "serverminervasowlboss"), Collision(9, 48), Health(225)));
// The owl's egg on its place's map (placeholders/map.py), which five hits of players break to hatch it.
doodads.AddDoodad(Doodad(EntityIds.OwlEgg, "owl_egg", "bosses", Controller("owlbossegg", "serverowlbossegg"), Collision(8, 16), Health(10)));
// The entities of the other bosses of the boss data (the cyclops's eye shares the cyclops's), as
// the owl's: the client's and the server's controller that stand for each (the arenas of the
// cyclops and Talos, whose fights' health is updated by hand; Di Inferi has none), its base health
// the boss data's.
var bosses = Shared.Data.SharedDataSetup.SetupBosses().ToDictionary(boss => boss.Id);
foreach (var (boss, name, client, server) in new (string, string, string?, string?)[]
{
    ("boss:cyclops", "cyclops", "cyclopsarena", null), ("boss:talos", "talos", "talosarena", "servertalosarena"),
    ("boss:di_inferi", "di_inferi", null, null), ("boss:phoenix", "phoenix_boss", "phoenixboss", null),
    ("boss:medusa", "medusa", "medusa", null), ("boss:satyrboss", "pyzifax", "pyzifax", null),
})
{
    EntityComponent[] controller = (client ?? server) is null ? [] : [Controller(client, server)];
    doodads.AddDoodad(Doodad(bosses[boss].BossEntityBaseId, name, "bosses", [.. controller, Collision(9, 48), Health(bosses[boss].BaseHealth)]));
}
// The town core's interaction area (placeholders/map.py puts it on the town core's map), where the
// player stands to open the town's overview: it covers the core's middle tile, flat (no height), so
// the player walks onto it.
doodads.AddDoodad(Doodad(Guid.Parse("046f8d88-e811-4425-a0ec-24c82d9711ea"), "town_core_interaction_area", "buildings", Controller("towncoreinteractionarea"),
    Record("Collision", ("Shape", new CollisionCircle(8))), Record("Interact", ("IsInteractionArea", true))));
// A player's grave, where it died, holding what it carried.
doodads.AddDoodad(Doodad(EntityIds.PlayerGrave, "player_grave", "furniture", Controller("playergrave"), Collision(6, 12), Record("Interact")));
// The raiders of the raids' spawn tables whose server controllers stand (the satyrs' barbarian and
// brute, the fallen's sword and centurion; the centurion has no client controller), as the snake:
// they go for a player within 5 tiles and strike within a tile, and move at the terminal speed's
// default acceleration scale with the player's ground friction. Their health stat is their 10
// health (the stat's default would make it 50).
EntityComponent[] Raider(string? client, string server, FactionMask faction, params (string, string)[] parameters) =>
[
    Controller(client, server, parameters: parameters), Record("General", ("Friction", 1e-16), ("AccelerationScale", 2560f)), Collision(6, 24), Health(10),
    Record("Stats", ("Stats", raiderStats)), Record("Faction", ("FactionMask", faction)), Record("Aggressive", ("AggroField", new CircularAggroField(5, 10, 5))),
];
foreach (var (id, name, client, server, faction) in new (Guid, string, string?, string, FactionMask)[]
{
    (EntityIds.SatyrBarbarian, "satyr_barbarian", "satyrbarbarian", "serversatyrbarbarian", FactionMask.Satyr),
    (EntityIds.SatyrBrute, "satyr_brute", "satyrbrute", "serversatyrbrute", FactionMask.Satyr),
    (EntityIds.FallenSword, "fallen_sword", "fallensword", "serverfallensword", FactionMask.Undead),
    (EntityIds.FallenCenturion, "fallen_centurion", null, "serverfallencenturion", FactionMask.Undead),
})
{
    doodads.AddDoodad(Doodad(id, name, "creatures", Raider(client, server, faction, ("attack_range", "16"))));
}
// The other creatures of EntityIds.AllCreatureGuids and of the raids' spawn tables, each with the
// controllers the code holds for it, and the parameters by which a controller tells a variant (a
// male goat, an explosive turtle, a lava lizard or snake, a burning fallen, an ashen skeleton).
// Those with a server controller fight as the raiders above (the bone crab's normal attack reaching
// a tile, as their attack range); the others stand where they are spawned, their client controllers
// animating the states the server gives them (none), with 10 health, 16 high, and stats where their
// controllers read them: the lava construct's and the phoenix's deaths set their stun status (none
// while they live, as with no such stat), and their health stat is their 10 health (the stat's
// default would make it 50). The deer, the swamp plant, the bloated fallen and the gorgon have no
// controller in the code. The magus of Mars, the boss of the fallen's elite
// (ServerDataSetup_EnemiesBaseConfigs), fights as an undead.
var stunnedStats = new EntityStats();
stunnedStats.SetBaseStats(new() { ["Health"] = 10, ["status:stun"] = 0 });
foreach (var (id, name, client, server, faction, parameters) in new (Guid, string, string?, string?, FactionMask, (string, string)[])[]
{
    (EntityIds.Deer, "deer", null, null, 0, []), (EntityIds.DeerWhite, "deer_white", null, null, 0, []),
    (EntityIds.Frog, "frog", "frog", null, 0, []), (EntityIds.Rabbit, "rabbit", "rabbit", null, 0, []),
    (EntityIds.Mouse, "mouse", "mouse", null, 0, []), (EntityIds.Bird, "bird", "bird", null, 0, []),
    (EntityIds.GoatMale, "goat_male", "goat", null, 0, [("is_male", "true")]), (EntityIds.GoatFemale, "goat_female", "goat", null, 0, []),
    (EntityIds.Squirrel, "squirrel", "squirrel", null, 0, []), (EntityIds.Turtle, "turtle", "turtle", null, 0, []),
    (EntityIds.TurtleExplosive, "turtle_explosive", "turtle", null, 0, [("is_explosive", "true")]),
    (EntityIds.Potman, "potman", "potman", null, 0, []), (EntityIds.RatBig, "rat_big", "rat", null, 0, []),
    (EntityIds.RatGiant, "rat_giant", "rat", null, 0, []), (EntityIds.Boar, "boar", "boar", null, 0, []),
    (EntityIds.Wolf, "wolf", "wolf", null, 0, []), (EntityIds.WolfAlpha, "wolf_alpha", "alphawolf", null, 0, []),
    (EntityIds.Bear, "bear", "bear", null, 0, []), (EntityIds.BearCub, "bear_cub", "bearcub", null, 0, []),
    (EntityIds.Bushcrab, "bushcrab", "bushcrab", null, 0, []), (EntityIds.CrabRock, "crab_rock", "rockcrab", null, 0, []),
    (EntityIds.CrabBone, "crab_bone", "bonecrab", "serverbonecrab", FactionMask.WildlifePredator, [("normal_attack_range", "16")]),
    (EntityIds.Lizard, "lizard", "lizard", null, 0, []), (EntityIds.LavaLizard, "lava_lizard", "lizard", null, 0, [("is_lava_lizard", "true")]),
    (EntityIds.Scarab, "scarab", "scarab", null, 0, []), (EntityIds.ScorpionSmall, "scorpion_small", "smallscorpion", null, 0, []),
    (EntityIds.ScorpionBig, "scorpion_big", "bigscorpion", null, 0, []),
    (EntityIds.SnakeLava, "snake_lava", "snake", "serversnake", FactionMask.WildlifePredator, [("is_lava_snake", "true"), ("attack_range", "16")]),
    (EntityIds.LavaConstruct, "lava_construct", "lavaconstruct", null, 0, []), (EntityIds.LavaSpitter, "lava_spitter", "lavaspitter", null, 0, []),
    (EntityIds.Phoenix, "phoenix", "phoenix", null, 0, []), (EntityIds.Ashman, "ashman", "ashman", null, 0, []),
    (EntityIds.FireElemental, "fire_elemental", "fireelemental", null, 0, []),
    (EntityIds.MasterEngineer, "master_engineer", "masterengineer", null, 0, []), (EntityIds.Engineer, "engineer", "engineer", null, 0, []),
    (EntityIds.SwampPlant, "swamp_plant", null, null, 0, []), (EntityIds.JumpingSkull, "jumping_skull", "jumpingskull", null, 0, []),
    (EntityIds.Fallen, "fallen", "fallen", null, 0, []), (EntityIds.FallenBloat, "fallen_bloat", null, null, 0, []),
    (EntityIds.FallenCrawler, "fallen_crawler", "fallencrawler", null, 0, []), (EntityIds.FallenSpear, "fallen_spear", "fallenspear", null, 0, []),
    (EntityIds.SkeletonArcher, "skeleton_archer", "skeletonarcher", null, 0, []), (EntityIds.SkeletonWarrior, "skeleton_warrior", "skeletonwarrior", null, 0, []),
    (EntityIds.Wraith, "wraith", "wraith", null, 0, []),
    (EntityIds.BurningFallen, "burning_fallen", "fallen", null, 0, [("is_burning_fallen", "true")]),
    (EntityIds.BurningFallenBloat, "burning_fallen_bloat", null, null, 0, []),
    (EntityIds.BurningFallenCrawler, "burning_fallen_crawler", "fallencrawler", null, 0, []),
    (EntityIds.BurningFallenCenturion, "burning_fallen_centurion", null, "serverfallencenturion", FactionMask.Undead, [("is_burning_fallen", "true"), ("attack_range", "16")]),
    (EntityIds.AshenSkeletonArcher, "ashen_skeleton_archer", "skeletonarcher", null, 0, [("is_ashen", "true")]),
    (EntityIds.AshenSkeletonWarrior, "ashen_skeleton_warrior", "skeletonwarrior", null, 0, [("is_ashen", "true")]),
    (EntityIds.AshenJumpingSkull, "ashen_jumping_skull", "jumpingskull", null, 0, []),
    (EntityIds.SatyrTiny, "satyr_tiny", "satyrtiny", null, 0, []), (EntityIds.SatyrRanger, "satyr_ranger", "satyrranger", null, 0, []),
    (EntityIds.SatyrWatchtower, "satyr_watchtower", "satyrwatchtower", null, 0, []),
    (EntityIds.GreySatyrTiny, "grey_satyr_tiny", "satyrtiny", null, 0, []), (EntityIds.GreySatyrRanger, "grey_satyr_ranger", "satyrranger", null, 0, []),
    (EntityIds.GreySatyrBarbarian, "grey_satyr_barbarian", "satyrbarbarian", "serversatyrbarbarian", FactionMask.Satyr, [("attack_range", "16")]),
    (EntityIds.GreySatyrBrute, "grey_satyr_brute", "satyrbrute", "serversatyrbrute", FactionMask.Satyr, [("attack_range", "16")]),
    (EntityIds.Gorgon, "gorgon", null, null, 0, []), (EntityIds.MagusMercury, "magus_mercury", "magusmercury", null, 0, []),
    (EntityIds.MagusMars, "magus_mars", "magusmars", "servermagusmars", FactionMask.Undead, []), (EntityIds.MagusCeres, "magus_ceres", "magusceres", null, 0, []),
})
{
    EntityComponent[] components = server != null
        ? Raider(client, server, faction, parameters)
        : [client != null ? Controller(client, parameters: parameters) : Record("General"), Collision(6, 16), Health(10), .. client is "lavaconstruct" or "phoenix" ? [Record("Stats", ("Stats", stunnedStats))] : Array.Empty<EntityComponent>()];
    doodads.AddDoodad(Doodad(id, name, "creatures", components));
}
// What the places of interest's maps place: a dungeon entrance, which the player walks into
// (DungeonEntranceController: its shape's bounds, the location id its spawn gives it).
doodads.AddDoodad(Doodad(EntityIds.DungeonEntrance, "dungeon_entrance", "dungeons", [Controller("dungeonentrance", "serverdungeonentrance"), .. Ground(12)]));
// What the desert's and the volcanic biome's generators place, by the ids they name: trees as the
// tree, bushes as the bush; rocks and vents stand in the way; ore veins are mined (VeinController,
// a player's swing with a pickaxe) for their ore, which lies there to carry as the lumber does, and
// the geode (GeodeController, of stone) for a stone; craters, fissures, bones and corpses
// lie on the ground; a pot breaks; the well fills a carried empty bucket (WellController, on
// interaction); the vulture is a creature of the desert's old trees.
(Guid id, string name, string path, EntityComponent[] components)[] biomes =
[
    (PalmTree, "palm_tree", "flora", Tree()), (OldDesertTree, "old_desert_tree", "flora", Tree()),
    (EntityIds.ApricotTreeEntityGuid, "apricot_tree", "flora", Tree()), (TreeAshen, "ashen_tree", "flora", Tree()),
    (TreeAshenStump, "ashen_tree_stump", "flora", Tree()), (TreeAshenTall, "ashen_tree_tall", "flora", Tree()),
    (SpikyBush, "spiky_bush", "flora", Bush()), (RoundDesertBush, "round_desert_bush", "flora", Bush()),
    (DeadDesertBush, "dead_desert_bush", "flora", Bush()), (PurpleFlowerBush, "purple_flower_bush", "flora", Bush()),
    (SmallBrownBush, "small_brown_bush", "flora", Bush()), (AloePlant, "aloe_plant", "flora", Bush()),
    (BushSulfur, "sulfur_bush", "flora", Bush()), (ShrubSulfur, "sulfur_shrub", "flora", Bush()),
    (BushAshen, "ashen_bush", "flora", Bush()), (FruitExplosiveSpawner, "explosive_fruit_plant", "flora", Bush()),
    (IndestructibleRock1, "indestructible_rock_1", "rocks", Rock(8)), (IndestructibleRock2, "indestructible_rock_2", "rocks", Rock(8)),
    (IndestructibleRock3, "indestructible_rock_3", "rocks", Rock(8)), (IndestructibleRock4, "indestructible_rock_4", "rocks", Rock(8)),
    (IndestructibleRock5, "indestructible_rock_5", "rocks", Rock(8)), (IndestructibleRock6, "indestructible_rock_6", "rocks", Rock(8)),
    (SmallDesertRock, "small_desert_rock", "rocks", Rock(5)), (RockVolcanic, "volcanic_rock", "rocks", Rock(6)),
    (BasaltRock1, "basalt_rock_1", "rocks", Rock(6)), (BasaltRock2, "basalt_rock_2", "rocks", Rock(6)),
    (BasaltRock3, "basalt_rock_3", "rocks", Rock(6)), (BasaltRock4, "basalt_rock_4", "rocks", Rock(6)),
    (BasaltRock5, "basalt_rock_5", "rocks", Rock(22)), (BasaltRock6, "basalt_rock_6", "rocks", Rock(22)),
    (BasaltRockLava, "basalt_rock_lava", "rocks", Rock(22)), (VolcanicRockLarge2, "volcanic_rock_large_2", "rocks", Rock(22)),
    (VolcanicRockLarge3, "volcanic_rock_large_3", "rocks", Rock(14)),
    (RockMagmaSharp1, "magma_rock_1", "rocks", Rock(6)), (RockMagmaSharp2, "magma_rock_2", "rocks", Rock(6)),
    (RockMagmaSharp3, "magma_rock_3", "rocks", Rock(6)), (RockMagmaSharp4, "magma_rock_4", "rocks", Rock(6)),
    (RockMagmaSharp5, "magma_rock_5", "rocks", Rock(6)), (RockMagmaSharp1Left, "magma_rock_1_left", "rocks", Rock(6)),
    (RockMagmaSharp2Left, "magma_rock_2_left", "rocks", Rock(6)), (RockMagmaSharp3Left, "magma_rock_3_left", "rocks", Rock(6)),
    (RockMagmaSharp4Left, "magma_rock_4_left", "rocks", Rock(6)), (RockMagmaSharp5Left, "magma_rock_5_left", "rocks", Rock(6)),
    (VolcanicVent, "volcanic_vent", "rocks", Rock(22)), (VolcanicVentLarge, "volcanic_vent_large", "rocks", Rock(30)),
    (SulfurVent, "sulfur_vent", "rocks", Rock(22)), (SulfurVentLarge, "sulfur_vent_large", "rocks", Rock(22)),
    (EntityIds.TinVeinGuid, "tin_vein", "resources", [Controller("vein"), Collision(8, 16), Health(10), Gatherable("resource:tin")]),
    (EntityIds.CopperVeinGuid, "copper_vein", "resources", [Controller("vein"), Collision(8, 16), Health(10), Gatherable("resource:copper")]),
    (EntityIds.IronVeinGuid, "iron_vein", "resources", [Controller("vein"), Collision(14, 16), Health(10), Gatherable("resource:iron")]),
    (Geode, "geode", "resources", [Controller("geode"), Collision(14, 16), Health(10), Gatherable("resource:stone")]),
    (EntityIds.TinOreGuids[0], "tin_ore", "resources", [Collision(5, 16), .. Carriable("resource:tin")]),
    (EntityIds.CopperOreGuids[0], "copper_ore", "resources", [Collision(5, 16), .. Carriable("resource:copper")]),
    (EntityIds.IronOreGuids[0], "iron_ore", "resources", [Collision(5, 16), .. Carriable("resource:iron")]),
    (CraterImpact, "impact_crater", "ground", Ground(14)), (FissureLava, "lava_fissure", "ground", Ground(14)),
    (BonePile, "bone_pile", "ground", Ground(6)), (CorpseAshen, "ashen_corpse", "ground", Ground(6)),
    (EntityIds.PotAsh, "ash_pot", "furniture", [Collision(5, 10), Health(1)]),
    (DesertWell, "desert_well", "furniture", [Controller("well"), Collision(22, 24), Record("Interact")]),
    (EntityIds.Vulture, "vulture", "creatures", [Controller("vulture"), Collision(6, 12), Health(10)]),
];
foreach (var (id, name, path, components) in biomes)
{
    doodads.AddDoodad(Doodad(id, name, path, components));
}

// The bed, the leather bedroll and the placeable chest (the entities of their constructions), which
// the furniture table holds (two styles each: frames 0 and 1; their Furniture record lets furniture
// mode take them); the beds, the chest and the workbench are interacted with (the Interact record).
// Each is immovable, so that a placed piece stands in the collision tree that furniture mode checks
// a new piece against inside a building (the static one) and is not pushed aside.
// Furniture mode lays its list out by their sprite sheet's frames: a blank one (a texture name no
// content holds, which loads as the default texture) of the bed's 2 by 3 tiles. Each has the health
// and the hits in furniture's hitting mode that FurnitureController's comment names (90, 3).
var furnitureTexture = (Texture2D)RuntimeHelpers.GetUninitializedObject(typeof(Texture2D));
furnitureTexture.Name = "media/sprites/furniture/placeholder";
var furnitureSheet = (SpriteSheet)RuntimeHelpers.GetUninitializedObject(typeof(SpriteSheet));
(furnitureSheet.Texture, furnitureSheet.SpriteWidth, furnitureSheet.SpriteHeight) = (furnitureTexture, 32, 48);
doodads.AddDoodad(Doodad(Guid.Parse("d49fde53-18e7-48af-a747-dcbf49d54ee3"), "bed", "furniture", Controller("bed"), Collision(8, 12), Record("Interact"), Record("General", ("SpriteSheet", furnitureSheet), ("Immovable", true)),
    Health(90), Record("Furniture", ("RequiredFurnitureModeHits", 3f))));
doodads.AddDoodad(Doodad(Guid.Parse("7c17463d-c1b5-45ed-93c1-e6fd273140bb"), "leather_bed", "furniture", Controller("bed"), Collision(8, 12), Record("Interact"), Record("General", ("SpriteSheet", furnitureSheet), ("Immovable", true)),
    Health(90), Record("Furniture", ("RequiredFurnitureModeHits", 3f))));
doodads.AddDoodad(Doodad(EntityIds.Chest, "placeable_chest", "furniture", Controller("placeablechest", parameters: ("chest_type", "PlaceableChest")), Collision(8, 12),
    Record("Interact"), Record("General", ("SpriteSheet", furnitureSheet), ("Immovable", true)), Health(90), Record("Furniture", ("RequiredFurnitureModeHits", 3f))));
// What the buildings' exterior maps place (placeholders/map.py): the area that a player standing in
// it interacts with to open the building's window, the altar's, the job's of its first citizen slot,
// the trading post's (an Interact record that is an interaction area, flat like the town core's, so
// the player walks onto it; map.py names them by their ids).
foreach (var (id, name, controller) in new[] { (Guid.Parse("0538f0ee-3469-41fe-af50-38878ed45716"), "altar_interaction_area", "altarinteractionarea"),
    (Guid.Parse("8bd65cc8-9d0f-4b55-8f78-8b9a251893da"), "job_interaction_area", "jobinteractionarea"), (Guid.Parse("6185b102-35bc-4826-8301-e1d50d9b21c6"), "trading_post_interaction", "tradingpostinteraction") })
{
    doodads.AddDoodad(Doodad(id, name, "buildings", Controller(controller), Record("General"), Record("Collision", ("Shape", new CollisionCircle(16)), ("NoEntityCollision", true)),
        Record("Interact", ("IsInteractionArea", true))));
}

// The food storage's store, which its exterior places (map.py): interacted with, it opens the
// building's storage (BuildingStorageController), and its template is the one whose opening counts
// as the food storage's interaction for the quests (PlayerUi.ShowItemStorage).
doodads.AddDoodad(Doodad(Guid.Parse("9a331e84-de3b-426f-94b8-456140e8ea3a"), "food_storage_store", "buildings", Controller("buildingstorage"), Collision(8, 12), Record("Interact")));
// The material storage's pit, which its exterior places (map.py): what lands in its 6 by 2 tiles
// goes into the building's resource storage (ServerMaterialStoragePitController); nothing in the way.
doodads.AddDoodad(Doodad(Guid.Parse("3f6c2a1e-7b4d-4e8a-9c05-d2e1f0a8b7c3"), "material_storage_pit", "buildings", Controller("materialstoragepit", "servermaterialstoragepit"), Record("General")));

// What the campfire's and the barricade's constructions place (campfire:0, barricade:0): the
// campfire, interacted with, opens the crafting of its station's recipes (its Furniture record's
// crafting station flags, which CampfireController hands on); the barricade stands in the way
// until it is hit down.
doodads.AddDoodad(Doodad(EntityIds.CampFire, "campfire", "furniture", Controller("campfire"), Collision(8, 12), Record("Interact"),
    Record("Furniture", ("CraftingStationFlags", new[] { "campfire" }))));
doodads.AddDoodad(Doodad(Guid.Parse("751dacfc-8425-413d-a0b4-8326fb9a7f8d"), "barricade", "furniture", Controller("barricade"), Collision(8, 16), Health(10)));
// What the other entity constructions place (player_tent:0, cauldron:0,
// construction:wartable, lightbench:0, camerabench:0 and the three dummies), with the controllers
// that the code holds for them: the tent is sat in, the cauldron and the war table open the crafting of
// their station's recipes (the war table's, the war declarations), the light bench the light mode,
// the camera bench the cinematic camera; the dummies are hit (health a stand-in that many hits don't spend),
// the aggro dummy drawing the creatures as a player does (its faction), the invisible one not drawn.
foreach (var (id, name, controller) in new[] { ("5a34399a-9a36-4447-ad3c-908ffbad824a", "player_tent", "tentfurniture"), ("7c35383c-893f-4209-8218-fc0072c02f89", "lightbench", "lightbench"),
    ("143c1d35-e3f0-4d6f-98ea-f004bfeefd2f", "camerabench", "camerabench") })
{
    doodads.AddDoodad(Doodad(Guid.Parse(id), name, "furniture", Controller(controller), Collision(8, 12), Record("Interact")));
}

foreach (var (id, name, controller, station) in new[] { ("e293bda6-4b78-4cb8-8287-d91b6a9129dc", "cauldron", "cauldron", "cauldron"),
    ("afb970c9-276f-45cf-ae70-2bb9e26138e7", "war_table", "wartable", "war-table") })
{
    doodads.AddDoodad(Doodad(Guid.Parse(id), name, "furniture", Controller(controller), Collision(8, 12), Record("Interact"), Record("Furniture", ("CraftingStationFlags", new[] { station }))));
}
foreach (var (id, name, own) in new (string, string, EntityComponent[])[] { ("88242e93-8ea1-4805-8b7d-a05253d89f22", "target_dummy", []),
    ("ec7d2e9a-564d-4b45-bff8-f0b9000bf006", "aggro_dummy", [Record("Faction", ("FactionMask", FactionMask.Player))]), ("0de95c14-3692-411e-a716-15a20cad8ae9", "invisible_dummy", [Record("General", ("Visible", false))]) })
{
    doodads.AddDoodad(Doodad(Guid.Parse(id), name, "furniture", [Controller("targetdummy"), Collision(5, 16), Health(1_000_000), .. own]));
}

// The wooden wall's and the wooden gate's pieces (what their constructions place, wall_wood and
// gate_wood): a circle filling their tile, in the way, which the wall's removal finds at the tile's
// middle; the wall is hit down and repaired (WallController), the gate opened and closed by the
// player's interaction (GateController), open letting it through.
foreach (var (id, name, controller) in new[] { (EntityIds.WoodWallHorizontal, "wood_wall_horizontal", "wall"), (EntityIds.WoodWallVertical, "wood_wall_vertical", "wall"),
    (EntityIds.WoodWallCorner, "wood_wall_corner", "wall"), (EntityIds.WoodGateHorizontal, "wood_gate_horizontal", "gate"), (EntityIds.WoodGateVertical, "wood_gate_vertical", "gate") })
{
    doodads.AddDoodad(Doodad(id, name, "furniture", Controller(controller), Collision(8, 24), Health(10), Record("Interact")));
}

// A creature whose name meets an enemy drop table's id (DropTableIds' "enemy:" ones: snake,
// skeleton_warrior, lava_construct, ...) drops what that table gives when killed: its DropTable
// record rolls the table, as a drop table names another (an "(empty)" drop of the table's id).
var enemyTables = typeof(DropTableIds).GetFields().Select(field => (string)field.GetValue(null)!).Where(id => id.StartsWith("enemy:")).ToHashSet();
foreach (var doodad in doodads.Doodads.Values.Where(doodad => enemyTables.Contains("enemy:" + doodad.Name)))
{
    doodad.EntityComponents["DropTable"] = Record("DropTable", ("DropTable", new DropTableSystem { _itemDrops = [new ItemDrop(100, 1, 1, "(empty)", "enemy:" + doodad.Name, null, null)] }));
}

DoodadDatabaseWriter.WriteToFile(CandideReflection.Instance, doodads, Path.Combine(db, "doodads", "doodads.cdb"), true);

// The animations of the player (and the citizens) and of the other doodads' controllers: each state
// that their state machines set, in eight directions, of three blank frames of 6 ticks (a spear's
// thrust lands on frame 2); a lift's of 9, as a lift waits 0.43 s and the lifting's end (LiftingState).
string[] animations =
[
    "idle", "run", "stopping", "attack1", "attack2", "attack3", "lifting", "lifting_running", "lifting_walking",
    "lifting_idle", "bow_pull", "bow_hold", "bow_shoot", "shield_ready", "shield_hold", "shield_walk", "dash",
    "spear", "unarmed", "construction_ready", "construction_performing", "chopping_ready", "chopping_performing",
    "running_cart", "spear_shield", "attack_idle", "bow_walk", "hammer_ready", "hammer_hold", "hammer_walk",
    "hammer_attack1", "hammer_attack2", "dagger_attack", "shield_ready_spear", "shield_hold_spear",
    "shield_walk_spear", "spear_walk", "sitting", "crossbow", "dash2", "walking", "javelin_hold", "javelin_throw",
    "javelin_walk",
];
string[] phoenixHead = ["idle", "peck_charge", "peck", "fire_charge", "fire", "escape"];
string[] phoenix = ["idle", "egg_crack", "egg", "walk", "fly", "flap_charge", "flap", "fly_charge", "charge_fire", "fly_end", "death", "escape"];
WriteSpacs(Path.Combine(db, "spacs", "spacs.xnb"), Spac("player_new_animations", animations), Spac("rat_animations", ["idle", "run", "attack", "land", "tail_wag"]),
    Spac("snake_animations", ["idle", "slither"]), Spac("chest_bulky_animations", ["closed", "opening", "open", "closing"]),
    Spac("chest_animations", ["closed", "opening_glowing", "open_glowing", "closing_glowing", "opening", "open", "closing"]),
    Spac("vulture_animations", ["idle", "fly", "glide", "attack", "eat"]),
    Spac("minerva/minerva_head_animations", ["idle", "peck_charge", "peck", "lightning_charge", "lightning"]),
    Spac("minerva/Minerva_animations", ["idle", "blur", "walk", "fly", "flap_charge", "flap", "fly_charge", "charge_lightning", "fly_end", "death"]),
    Spac("satyr_bandit_animations", ["idle", "walk", "attack", "die"]), Spac("satyr_brute", ["idle", "walk", "punch", "die"]),
    Spac("fallen_sword_animations", ["idle", "walk", "attack"]),
    Spac("cauldron_animations", ["active"]), Spac("target_dummy", ["idle", "hit", "critical"]),
    // The other creatures' (a goat's, a boar's, a crab's ... collections; the lava construct's and
    // the wraith's upper and lower halves); the fallen's holds one blank sheet, which its controller
    // swaps for its variant's.
    Spac("frog_new_animations", ["idle", "croak", "jump", "tongue"]), Spac("rabbit_new_animations", ["idle", "run"]),
    Spac("mouse_new_animations", ["idle", "idle_tail", "run"]), Spac("bird_animations", ["idle", "hop", "fly", "peck"]),
    Spac("goat_body_animations", ["idle", "walk", "run", "charge"]), Spac("goat_male_head_animations", ["idle", "walk", "run", "charge"]),
    Spac("goat_female_head_animations", ["idle", "walk", "run", "charge"]), Spac("squirrel_new_animations", ["idle", "run"]),
    Spac("new_turtle_animations", ["idle", "walk", "shell", "withdraw", "emerge"]),
    Spac("potman_new_animations", ["idle", "run", "walk", "pickup", "throw", "idle_still"]),
    Spac("boar_body_animations", ["idle", "walk", "run", "attack_to_idle"]), Spac("boar_head_animations", ["idle", "walk", "run", "charge", "attack", "attack_to_idle"]),
    Spac("wolf_new_animations", ["idle", "run", "walk"]), Spac("bear_new_animations", ["idle", "walk", "run", "attack", "bite"]),
    Spac("bear_cub_new_animations", ["idle", "walk", "run"]),
    Spac("bushcrab_new_animations", ["idle", "walk", "attack", "sneakattack", "hidden", "hidden_eyes"]),
    Spac("rockcrab_animations", ["idle", "walk", "attack", "sneakattack", "hidden", "hidden_eyes"]),
    Spac("lizard_animations", ["idle", "walk", "run"]), Spac("scarab_animations", ["idle", "walk", "fly", "wings"]),
    Spac("small_scorpion_animations", ["idle", "walk", "attack"]),
    Spac("big_scorpion_animations", ["idle", "walk", "walk2", "attack_right_pincer", "attack_left_pincer", "attack_sting", "attack_double_pincer"]),
    Spac("lava_construct_upper_animations", ["dormant", "wake_up", "idle", "attack", "walk", "start_spin", "spin", "stop_spin", "aoe_start", "aoe_windup", "aoe_attack"]),
    Spac("lava_construct_lower_animations", ["idle", "walk", "attack", "aoe_start", "aoe_windup", "aoe_attack"]),
    Spac("lava_spitter_animations", ["hidden", "idle", "emerge", "submerge", "attack"]), Spac("new_phoenix_animations", ["fly", "attack"]),
    Spac("fire_elemental_animations", ["idle", "melee_windup", "melee", "ranged"]), Spac("engineer_animations", ["idle", "walk", "attack"]),
    Spac("skull_animations", ["idle", "jump", "bite"]), Spac("fallen", ["idle", "walk", "attack"], furnitureSheet),
    Spac("fallen_crawler_animations", ["idle", "crawl", "attack"]), Spac("fallen_spear_animations", ["idle", "walk", "throw"]),
    Spac("skeleton_ranger_animations", ["idle", "walk", "grab_arrow", "load_arrow", "draw_bowstring", "shoot_arrow", "shoot_arrow_blend"]),
    Spac("skeleton_ranger_ash_animations", ["idle", "walk", "grab_arrow", "load_arrow", "draw_bowstring", "shoot_arrow", "shoot_arrow_blend"]),
    Spac("skeleton_animations", ["idle", "walk", "attack", "attack_windup", "attack_swing"]),
    Spac("skeleton_ash_animations", ["idle", "walk", "attack", "attack_windup", "attack_swing"]),
    Spac("wraith_new_animations", ["idle_neutral", "idle_aggro", "attack1", "attack2"]), Spac("wraith_lower_animations", ["hover"]),
    Spac("satyr_tiny_body_animations", ["idle", "run", "attack"]), Spac("satyr_tiny_head_animations", ["idle", "run", "attack"]),
    Spac("satyr_ranger_animations", ["idle", "walk", "aim", "attack", "die"]),
    Spac("magus_animations", ["idle", "walk", "channel", "hit", "cast_up", "cast_forward", "death"]),
    // The bosses' (the phoenix's phase 2 ones once it is reborn).
    Spac("medusa_new_animations", ["idle", "slither", "petrify", "whip", "summon"]),
    Spac("satyr_boss_animations", ["attack_windup", "attack", "attack_recover", "grab", "idle", "point", "spin_start", "spin", "spin_end", "throw_windup", "throw", "walk", "jump", "jump_land"]),
    Spac("boss/phoenix/phoenix_head_animations", phoenixHead), Spac("boss/phoenix/phoenix_animations", phoenix),
    Spac("boss/phoenix/phoenix_head_phase2_animations", phoenixHead), Spac("boss/phoenix/phoenix_phase2_animations", phoenix),
    // The effects that the client plays by name: those of its effect table and those it names
    // where it plays them (bites, slashes, deaths, auras).
    Spac("combat/vfx_attack1", ["variant1"]), Spac("shockwave", ["shockwave"]), Spac("vfx_explosion1", ["new_animation"]),
    Spac("vfx_dust", ["poof_big", "dustgenericsmall"]), Spac("vfx_dustcircle", ["dustcircle", "dustcircle_small", "bang_big"]), Spac("vfx_hits", ["thud", "small", "med", "crit"]),
    Spac("vfx_tools", ["pick", "axe"]), Spac("vfx_stun", ["stun"]), Spac("vfx_quest_marker", ["exclamation", "question"]),
    Spac("boss/cyclops/cyclops_slam", ["slam"]), Spac("boss/phoenix/phoenix_vfx", ["slam"]), Spac("minerva/minerva_vfx", ["gust", "slam"]),
    Spac("vfx_bite", ["bite"]), Spac("vfx_bear_bite", ["bear_bite"]), Spac("vfx_claw", ["claw_swipe"]), Spac("vfx_crab_snap", ["crab_snap"]),
    Spac("vfx_dagger", ["stab1"]), Spac("vfx_swordslash", ["whirlwind"]), Spac("vfx_wraith", ["slash3"]), Spac("vfx_arrow", ["arrow_impact"]),
    Spac("vfx_death2", ["small2", "medium2", "large2", "three2", "four2"]), Spac("vfx_poof", ["big_poof"]), Spac("vfx_rooted", ["roots"]),
    Spac("vfx_skull", ["skull"]));

static string Here([CallerFilePath] string path = "") => Path.GetDirectoryName(path)!;

static SpacData Spac(string name, string[] animations, params SpriteSheet[] sheets) => new()
{
    Name = name,
    Directions = 8,
    SpriteSheets = sheets,
    SpritesAnimations = animations.Select(animation => new SpacDirectionsAnimationData
    {
        AnimationName = animation,
        SpritesAnimations = Enumerable.Range(0, 8).Select(_ => new SpacAnimationData
        {
            Frames = Enumerable.Range(0, 3).Select(_ => new SpacFrameData { Sprites = [], VfxTriggers = [], TickLength = animation == "lifting" ? 9 : 6 }).ToArray(),
        }).ToArray(),
    }).ToArray(),
};

// A collision circle of the radius, as high as given.
static EntityComponent Collision(float radius, float height) => Record("Collision", ("Shape", new CollisionCircle(radius) { Height3D = height }));

// A tree, immovable (a weapon's knockback does not push it): hit down, it falls to its stump beside one lumber (the server's ServerTreeController). A bush: hit down, it leaves a wood stick.
static EntityComponent[] Tree() => [Controller("tree", "servertree"), Record("General", ("Immovable", true)), Collision(6, 48), Health(10), Gatherable("resource:lumber")];

static EntityComponent[] Bush() => [Collision(6, 16), Health(5), Sticks()];

static EntityComponent Sticks() => Record("DropTable", ("DropTable", new DropTableSystem { _itemDrops = [new ItemDrop(100, 1, 1, "material:wood_stick", null, null, null)] }));

// A rock of the radius, in the way, not hit down (an entity holds two components at least: its
// general one, which every entity has, and its collision).
static EntityComponent[] Rock(float radius) => [Record("General"), Collision(radius, 16)];

// A flat thing on the ground that the player walks over.
static EntityComponent[] Ground(float radius) => [Record("General"), Record("Collision", ("Shape", new CollisionCircle(radius) { Height3D = 1 }), ("NoEntityCollision", true))];

static EntityComponent Health(float health) => Record("Health", ("Health", health), ("MaxHealth", health));

// Hit down, it leaves one of the resource.
static EntityComponent Gatherable(string resource) => Record("Gatherable", ("Damageable", true), ("Ingredient", new GatherableIngredient { Name = resource, Quantity = 1 }));

// A pile of one of the resource, to lift, carry and throw: a throw's hit deals its damage (none), and
// it keeps its speed in the air (with no air friction, a thrown pile dropped where it was let go).
static EntityComponent[] Carriable(string resource) => [Record("General", ("AirFriction", 1d)), Record("Movable", ("Carriable", true), ("Damage", new DamageTypesArray()),
    ("ConstructionMaterials", new ConstructionMaterialsAggregate { MaterialAmounts = { [resource] = 1 } }))];

// A doodad with a one-triangle mesh (no art) and its entity components, each under its record's name.
static BaseDoodad Doodad(Guid id, string name, string path, params EntityComponent[] components)
{
    var mesh = new IndexedMesh { Verts = [new(0, 0, 0), new(1, 0, 0), new(0, 1, 0)], Uvs = [new(0, 0), new(1, 0), new(0, 1)], Faces = [] };
    mesh.Faces.Add(new IndexedFace(0, 1, 2, mesh));
    mesh.Surfaces = [new IndexedSurface(mesh.Faces, [0, 1, 2], mesh)];
    return new BaseDoodad
    {
        Guid = id, Name = name, Path = path, Mesh = mesh, HasBeenChanged = true,
        EntityComponents = components.ToDictionary(component => component.Name),
    };
}

// A registered component record with the given field values.
static EntityComponent Record(string name, params (string field, object? value)[] values)
{
    var component = EntityComponentsHelper.GetComponent(name)!;
    foreach (var (field, value) in values)
    {
        component.Fields[field].SetValue(value!);
    }

    component.Fields = component.Fields.Where(field => values.Any(value => value.field == field.Key)).ToDictionary();
    return component;
}

// The controller's record: the client's controller and AI and the server's controller, by name.
static EntityComponent Controller(string? client = null, string? server = null, string? ai = null, params (string key, string value)[] parameters)
{
    var component = new EntityComponent("Controller");
    foreach (var (field, name) in new[] { ("Controller", client), ("ServerController", server), ("Ai", ai) })
    {
        if (name != null)
        {
            component.Fields[field] = new EntityComponentField(field, new ControllerForm());
            component.Fields[field].SetValue(new ControllerFormValue(name, new Parameters(parameters.ToDictionary())));
        }
    }

    return component;
}

// The sprite animation collections as the content pipeline writes them for CdbSpacReader: an XNB
// file (version 5, uncompressed) with that reader, holding the count and, for each collection, its
// key, its name and its spac file.
static void WriteSpacs(string path, params SpacData[] spacs)
{
    using var content = new MemoryStream();
    using (var writer = new BinaryWriter(content, Encoding.UTF8, true))
    {
        writer.Write7BitEncodedInt(1);
        writer.Write("DorleZa.Shared.Readers.CdbSpacReader, DorleZa.Shared");
        writer.Write(0);
        writer.Write7BitEncodedInt(0);
        writer.Write7BitEncodedInt(1);
        writer.Write(spacs.Length);
        foreach (var spac in spacs)
        {
            using var file = new MemoryStream();
            var serializer = new CandideSerializer { Properties = { CompactStrings = true } };
            serializer.Serialize(CandideReflection.Instance, file, spac, true).Dispose();
            writer.Write(spac.Name);
            writer.Write(spac.Name);
            writer.Write((int)file.Length);
            writer.Write(file.ToArray());
        }
    }

    using var xnb = new BinaryWriter(File.Create(path));
    xnb.Write("XNBd"u8);
    xnb.Write((byte)5);
    xnb.Write((byte)0);
    xnb.Write((int)content.Length + 10);
    xnb.Write(content.ToArray());
}

// Writes a controller's name and parameters as ControllerSelectFormReader reads them.
sealed class ControllerForm : IEntityForm
{
    public event PropertyChangedEventHandler? PropertyChanged;
    private object? _value;
    public object GetValue() => _value!;
    public void SetValue(object value) => _value = value;
    public void SetDefault() { }
    public void SetValueFromString(string value) => throw new NotSupportedException();
    public object Read(ExtendedBinaryReader reader) => throw new NotSupportedException();

    public void Write(ExtendedBinaryWriter writer, object value)
    {
        var controller = (ControllerFormValue)value;
        writer.Write(controller.Name);
        writer.Write7BitEncodedInt(controller.Parameters.Dictionary.Count);
        foreach (var (key, parameter) in controller.Parameters.Dictionary)
        {
            writer.Write(key);
            writer.Write(parameter);
        }
    }
}

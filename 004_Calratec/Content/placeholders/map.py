# Writes map.cmx and map.tmx, the blank placeholder that stands in for each map the data names
# (maps.txt: the places of interest and the dungeon rooms, inside and outside; the build copies
# map.cmx under each of those names and map.tmx as maps/placeholder.tmx, interior.tmx as
# maps/placeholder_interior.tmx). map.tmx is a Tiled map of 16 by 16 tiles whose one layer, ground,
# holds no tile, with its ground tile set declared (its image the blank texture, Content.mgcb:
# tilesets/placeholder), so that its empty cells read as no ground
# (with no tile set they read as grass): an interior of it has its floor at height 0 everywhere (a
# room is walked in, not fallen through), and outside it stamps nothing. map.cmx is
# a map file as ServerWorldDataManager and WorldLoader read it: the name of its Tiled map, then the
# world in the engine's serialization (CandideSerializer, no string table), holding what the code
# reads from a map: a door on each side (TransportNodes: where a player comes in and goes out, a
# dungeon room's sides), a dungeon entrance in the middle (the doodad whose template is EntityIds.DungeonEntrance,
# known by its Guid in the doodad's extra data), which a place of interest's dungeon is entered by, and a major
# loot chest 3 tiles above it (EntityIds.LootChestMajor), a dungeon room's chest.
# building.cmx stands in for each exterior that the buildings of the constructions name (buildings.txt,
# copied the same way): the same Tiled map, so that the exterior, which the client stamps into the
# outside world where its building stands, stamps nothing (read as grass, its cells wiped the
# building's occupied floor and whatever else lay in the 16 by 16 tiles from its corner), with no
# doodad and a door on the lower left tile of the 3 by 3, which leads into the building's interior
# and which a player leaving it comes out by; their interiors are interior.cmx (interiors.txt), below. town_core.cmx is the
# town core's exterior: the same, with the town core's interaction area (the doodad
# town_core_interaction_area of databases.cs) in the middle of its 3 by 3 tiles, where the player
# opens the town's overview.
# building_altar.cmx, building_job.cmx and building_trading_post.cmx are the altar's, the exterior of
# each building whose citizen slots have a job (job_buildings.txt: the job of its first slot) and the
# trading post's: the same, with the interaction area that opens their window there (Calratec.csproj
# copies them); the job buildings' and the trading post's with a door on the lower left tile of their
# 3 by 3, which leads into their interior: interior.cmx, each building's interior, with its lower
# door, where a player comes in and goes out, and its Tiled map interior.tmx (maps/placeholder_interior):
# map.tmx with the interior-tile-type layer (hidden) of the interior_tile_type tile set, floor on every
# tile, which furniture mode places on. building_food_storage.cmx is the food storage's
# exterior: the same, with its store (the doodad food_storage_store) in the middle, which opens its storage.
# building_material_storage.cmx is the material storage's exterior: the same, with its pit (the doodad
# material_storage_pit, whose 6 by 2 tiles run from its position) centred on its 3 by 3 tiles, which
# takes what is thrown in into the building's resource storage. boss_minervas_owl_spawn.cmx is the owl's
# place of interest: the same, with the owl's egg (EntityIds.OwlEgg) in the middle, which hatches its boss.
#   Run: python3 map.py
import struct
import uuid

TILES, TILE = 16, 16
SIZE = TILES * TILE
DUNGEON_ENTRANCE = "1dbf11dd-5b0d-47ab-bea6-c8dc1ccf6cc5"
LOOT_CHEST_MAJOR = "5c213b58-94fd-46ba-ab23-ac3e88d75adc"
TOWN_CORE_INTERACTION_AREA = "046f8d88-e811-4425-a0ec-24c82d9711ea"
ALTAR_INTERACTION_AREA = "0538f0ee-3469-41fe-af50-38878ed45716"
JOB_INTERACTION_AREA = "8bd65cc8-9d0f-4b55-8f78-8b9a251893da"
TRADING_POST_INTERACTION = "6185b102-35bc-4826-8301-e1d50d9b21c6"
FOOD_STORAGE_STORE = "9a331e84-de3b-426f-94b8-456140e8ea3a"
MATERIAL_STORAGE_PIT = "3f6c2a1e-7b4d-4e8a-9c05-d2e1f0a8b7c3"
OWL_EGG = "3c0e246e-a8f8-4991-85d3-69d8b34b097c"
# Type codes (CandideFormat).
INT32, OBJECT, STRING, GUID, ARRAY, VECTOR3 = 0x03, 0x10, 0x21, 0x25, 0x31, 0x43


def varint(n):
    out = b""
    while n >= 0x80:
        out += bytes([n & 0x7F | 0x80])
        n >>= 7
    return out + bytes([n])


def string(s):
    data = s.encode()
    return varint(len(data)) + data


def vector3(x, y, z):
    return struct.pack("<3f", x, y, z)


def obj(*fields):
    """An object as GenericTypeHandler writes it: its fields by name, each with its length."""
    body = b"".join(bytes([code]) + string(name) + varint(len(value)) + value for code, name, value in fields)
    return varint(len(fields)) + varint(len(body)) + body


def array(code, items):
    return varint(len(items)) + bytes([code]) + b"".join(items)


def node(name, direction, x, y, width, depth):
    """A door: its box is (x, height, y) in pixels, and it faces into the room (CandideDirection)."""
    box = obj((VECTOR3, "MinCorner", vector3(x, 0, y)), (VECTOR3, "MaxCorner", vector3(x + width, 32, y + depth)))
    data = obj((STRING, "Name", string(name)), (INT32, "Direction", struct.pack("<i", direction)))
    return obj((OBJECT, "Data", data), (OBJECT, "Box", box))


middle = SIZE / 2 - TILE
nodes = [node("right", 2, SIZE - TILE, middle, TILE, 2 * TILE), node("down", 3, middle, SIZE - TILE, 2 * TILE, TILE),
         node("left", 0, 0, middle, TILE, 2 * TILE), node("up", 1, middle, 0, 2 * TILE, TILE)]


def doodad(guid, x, y):
    """A doodad where it stands, known by the Guid of its template."""
    return obj((VECTOR3, "Position", vector3(x, y, 0)), (OBJECT, "", obj((GUID, "Item3", uuid.UUID(guid).bytes_le))))


world = obj((ARRAY, "TransportNodes", array(OBJECT, nodes)), (ARRAY, "Doodads", array(OBJECT, [doodad(DUNGEON_ENTRANCE, SIZE / 2, SIZE / 2),
                                                                                       doodad(LOOT_CHEST_MAJOR, SIZE / 2, SIZE / 2 - 3 * TILE)])))

with open("map.cmx", "wb") as f:
    f.write(string("maps/placeholder") + struct.pack("<I", 0x00626563) + bytes([OBJECT]) + world)
door = node("door", 1, 0, 2 * TILE, TILE, TILE)
with open("building.cmx", "wb") as f:
    f.write(string("maps/placeholder") + struct.pack("<I", 0x00626563) + bytes([OBJECT]) + obj((ARRAY, "TransportNodes", array(OBJECT, [door]))))
with open("interior.cmx", "wb") as f:
    f.write(string("maps/placeholder_interior") + struct.pack("<I", 0x00626563) + bytes([OBJECT]) + obj((ARRAY, "TransportNodes", array(OBJECT, nodes[1:2]))))
for name, area, doors in [("town_core", TOWN_CORE_INTERACTION_AREA, []), ("building_altar", ALTAR_INTERACTION_AREA, []),
                          ("building_job", JOB_INTERACTION_AREA, [door]), ("building_trading_post", TRADING_POST_INTERACTION, [door]),
                          ("building_food_storage", FOOD_STORAGE_STORE, [door])]:
    with open(name + ".cmx", "wb") as f:
        f.write(string("maps/placeholder") + struct.pack("<I", 0x00626563) + bytes([OBJECT])
                + obj(*[(ARRAY, "TransportNodes", array(OBJECT, doors))] * (len(doors) > 0),
                      (ARRAY, "Doodads", array(OBJECT, [doodad(area, 1.5 * TILE, 1.5 * TILE)]))))
with open("building_material_storage.cmx", "wb") as f:
    f.write(string("maps/placeholder") + struct.pack("<I", 0x00626563) + bytes([OBJECT])
            + obj((ARRAY, "Doodads", array(OBJECT, [doodad(MATERIAL_STORAGE_PIT, 1.5 * TILE - 3 * TILE, 1.5 * TILE - 17)]))))
with open("boss_minervas_owl_spawn.cmx", "wb") as f:
    f.write(string("maps/placeholder") + struct.pack("<I", 0x00626563) + bytes([OBJECT])
            + obj((ARRAY, "Doodads", array(OBJECT, [doodad(OWL_EGG, SIZE / 2, SIZE / 2)]))))
ground = ",".join("0" * TILES * TILES)
for name, interior in [("map.tmx", ""), ("interior.tmx", f' <tileset firstgid="65" name="interior_tile_type" tilewidth="{TILE}" tileheight="{TILE}" tilecount="64"><image source="../tilesets/placeholder.png" width="128" height="128"/></tileset>\n'
                       f' <layer name="interior-tile-type" width="{TILES}" height="{TILES}" visible="0"><data encoding="csv">{",".join(["66"] * TILES * TILES)}</data></layer>\n')]:
    with open(name, "w") as f:
        f.write(f'<?xml version="1.0" encoding="UTF-8"?>\n<map version="1.10" orientation="orthogonal" width="{TILES}" '
                f'height="{TILES}" tilewidth="{TILE}" tileheight="{TILE}">\n'
                f' <tileset firstgid="1" name="world_tile_ground" tilewidth="{TILE}" tileheight="{TILE}" tilecount="64"><image source="../tilesets/placeholder.png" width="128" height="128"/></tileset>\n'
                f' <layer name="ground" width="{TILES}" height="{TILES}"><data encoding="csv">{ground}</data></layer>\n{interior}</map>\n')

/*
 * Registry of dungeon rooms keyed by id, plus queries that pick rooms by door direction. On
 * registration each room is matched to its interior world map, which must already be available
 * through ServerWorldDataManager. Its orientation is then worked out as a bit mask from that map's
 * transport nodes. Both direction queries fill and return one shared list, so a result is only
 * valid until the next query of either kind.
 */
using System.Diagnostics.CodeAnalysis;
using DorleZa.Shared.Helpers;
using ObteRa.Data.DataModels;
using ObteRa.Models.Dungeons;
using ObteRa.World;

namespace ObteRa.Database;

public static class DungeonRoomDataBase
{
    public const string SuffixName = "*dungeon_room:name";
    public static readonly Dictionary<string, DungeonRoomDataModel> DataMap = new();

    /// <summary>
    /// Reused by both query methods. Callers receive this same instance, so copy it if it must
    /// outlive the next query.
    /// </summary>
    private static readonly List<DungeonRoomDataModel> ReUseDungeonRoomDataModelsList = [];

    public static void AddDungeonRoomData(IEnumerable<DungeonRoomDataModel> rooms)
    {
        foreach (var room in rooms)
        {
            var worldData = ServerWorldDataManager.GetWorldDataOrNull(room.InteriorWorldMapId);
            
            // A room whose map is missing is skipped entirely and never enters DataMap.
            if (worldData == null)
            {
                ServerWarningHelper.Warning($"Could not find world map {room.InteriorWorldMapId} for dungeon room {room.Id}");
                continue;
            }
            
            if (room.IsGeneratedDungeonEntrance)
            {
                room.Orientation = DungeonRoomDataModel.RoomOrientation.Entrance;
            }
            else if (room.Orientation != DungeonRoomDataModel.RoomOrientation.HandCrafted)
            {
                // Each transport node sets bit (direction + 2) % 4, so nodes with directions 0 and
                // 3 set bits 2 and 1, giving 4 | 2 = 6. Hand-crafted rooms keep their configured
                // orientation, and generated entrances are set to Entrance.
                var orientationInt = 0;

                foreach (var transportNode in worldData.Data.TransportNodes)
                {
                    orientationInt |= 1 << ((transportNode.Data.Direction + 2) % 4);
                }

                room.Orientation = (DungeonRoomDataModel.RoomOrientation)orientationInt;
            }

            // Only a non-null display name is replaced, with the id plus SuffixName; a null one
            // stays null.
            if (room.DisplayName != null)
            {
                room.DisplayName = room.Id + SuffixName;
            }

            // The first room with a given id is kept; later ones are reported.
            if (!DataMap.TryAdd(room.Id, room))
            {
                ServerWarningHelper.Warning($"Dungeon room id {room.Id} was added to database several times.");
            }
        }
    }

    public static bool TryGetDungeonRoomData(string? id, [MaybeNullWhen(false)] out DungeonRoomDataModel dungeonRoomData)
    {
        if (id == null)
        {
            dungeonRoomData = null;
            return false;
        }

        return DataMap.TryGetValue(id, out dungeonRoomData);
    }

    /// <summary>
    /// Unlike TryGetDungeonRoomData, this takes a non-null id.
    /// </summary>
    public static DungeonRoomDataModel? GetDungeonRoomDataOrNull(string id)
    {
        if (DataMap.TryGetValue(id, out var dungeonRoomDataModel))
        {
            return dungeonRoomDataModel;
        }
        
        return null;
    }

    /// <summary>
    /// Matches rooms whose orientation has bit 1 &lt;&lt; direction set: direction 2 gives flag 4,
    /// so orientation 6 matches. Ids missing from DataMap are skipped.
    /// </summary>
    public static List<DungeonRoomDataModel> GetDungeonRoomDataFromOrientation(int direction, List<string> allowedRooms)
    {
        var directionFlag = 1 << direction;
        ReUseDungeonRoomDataModelsList.Clear();
        
        foreach (var allowedRoomId in allowedRooms)
        {
            if (DataMap.TryGetValue(allowedRoomId, out var allowedRoom) && ((int)allowedRoom.Orientation & directionFlag) == directionFlag)
            {
                ReUseDungeonRoomDataModelsList.Add(allowedRoom);
            }
        }

        return ReUseDungeonRoomDataModelsList;
    }

    /// <summary>
    /// Requires the orientation to equal the flag exactly, so direction 2 matches orientation 4 but
    /// not 6. Only rooms whose one door is in that direction pass.
    /// </summary>
    public static List<DungeonRoomDataModel> GetDungeonRoomDataFromOrientationSingleDoor(int direction, List<string> allowedRooms)
    {
        var directionFlag = 1 << direction;
        ReUseDungeonRoomDataModelsList.Clear();
        
        foreach (var allowedRoomId in allowedRooms)
        {
            if (DataMap.TryGetValue(allowedRoomId, out var allowedRoom) && (int)allowedRoom.Orientation == directionFlag)
            {
                ReUseDungeonRoomDataModelsList.Add(allowedRoom);
            }
        }

        return ReUseDungeonRoomDataModelsList;
    }
}

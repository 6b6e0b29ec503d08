/*
 * Runs a path-memory tile puzzle. On initialization it lays out a width-by-height grid of
 * platforms 18 units apart and generates a random 10-step path that starts on one edge. Once the
 * activation value in the world model turns positive, Update replays the path to clients one
 * platform at a time with a 0.7 interval counted down in Fdt. It then switches to PuzzleActive and
 * watches each platform for players. Stepping on the next path tile lights it and publishes a
 * bitmask of lit platforms. A wrong tile resets the platforms and marks the puzzle failed, and
 * completing the path spawns a minor chest once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using ObteRa.SyncStrategies;
using DorleZa.Shared.Attributes;
using ObteRa.Entities;
using ObteRa.Entities.Controllers;
using ObteRa.Entities.ControllerSets.Chest;
using ObteRa.Helpers;
using ObteRa.MessageModels.Entities;
using ObteRa.Models.Worlds;
using ObteRa.ServerManagers;
using ObteRa.ServerServices;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Constants;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Models;
using Shared.Models.Entities;
using DorleZa.Shared.Serialization.Attributes;

namespace ObteRa.Entities.ControllerSets.PuzzleMechanics;

 [ControllerParameter(typeof(int), "tile_width", 6)]
 [ControllerParameter(typeof(int), "tile_height", 6)]
 [ControllerParameter("activation_id", "123")]
public class ServerPathMemoryPuzzleController : AbstractController
{
    /// <summary>
    /// Codes stored in State for this puzzle. Only Inactive lets the activation value start the
    /// display, and only PuzzleActive checks platforms or allows victory.
    /// </summary>
    public static class States
    {
        public const int Inactive = 0;
        public const int DisplayingSolution = 1;
        public const int PuzzleActive = 2;
        public const int PuzzleFailed = 3;
    }

    /// <summary>
    /// _platforms and Board share indexes: platform i sits at grid cell Board[i] = (i % width, i /
    /// width).
    /// </summary>
    private List<SequencePuzzlePlatform> _platforms;
    /// <summary>
    /// Counts the path steps the player has completed, which also makes it the index into Solution
    /// of the tile they must step on next.
    /// </summary>
    private int _activeIndex = 0;
    
    /// <summary>
    /// Static, so every instance shares it; it is cleared before each area query and only read
    /// within that call.
    /// </summary>
    private static readonly List<EntityWrapper> EntityWrappersReuseList = new(); // Reused list to avoid too many redundant heap allocations
    
    private List<EntityWrapper> _entities;

    /// <summary>
    /// Set false after victory, which makes Update return before any further puzzle logic.
    /// </summary>
    private bool _puzzleActive = true;
    private float _timeBetweenLightDisplay = 0.7f;

    int _width;
    int _height;

    public Point[] Board = null!;
    public List<Point> Solution;
    /// <summary>
    /// DisplayIndex is the next Solution step to show. PreviousIndex is the platform lit last, sent
    /// so clients can switch it off, and starts at -1.
    /// </summary>
    public int DisplayIndex = 0;
    public int PreviousIndex = -1;
    
    /// <summary>
    /// Collects players inside a 16-by-16 square centred on the platform's X and Z, which fits
    /// within the 18-unit tile spacing.
    /// </summary>
    void CheckIfPlayerInArea(SequencePuzzlePlatform platform, int index)
    {
        Vector3 position = platform.Position;
        
        var collisionPlaneLocal = new RectangleF(position.X - 8f,position.Z - 8f, 16f,16f);
        _entities.Clear();
        
        EntityWrappersReuseList.Clear();
        Entity.System.GetEntitiesInRectangleArea(collisionPlaneLocal, EntityWrappersReuseList);
        
        foreach (EntityWrapper entity in EntityWrappersReuseList)
        {
            if (entity.BaseGuid == Shared.EntityIds.PlayerBaseEntityGuid)
            {
                _entities.Add(entity);
            }
        }

        // PlayerOnPlatform acts as an edge trigger. A step counts once when the square goes from
        // empty to occupied, and the latch clears only when the square is empty again. Platforms
        // already lit are never judged again.
        if (_entities.Count <= 0)
        {
            platform.PlayerOnPlatform = false;
            return; // no entities on the platform
        } 
        if (platform.PlayerOnPlatform)
        {
            return; // if a player was already detected avoid it repeating
        }
        if (platform.IsActive)
        {
            return;
        }
        
        platform.PlayerOnPlatform = true;
        // Compares this platform's grid cell with the next path cell. Example on a 6-wide board:
        // platform 14 is cell (2, 2); if Solution[_activeIndex] is (2, 2) the step advances,
        // otherwise the whole puzzle fails.
        if (Board[index] == Solution[_activeIndex])
        {
            _activeIndex++;
            platform.IsActive = true;
            UpdateState();
            
            // Sets an entity parameter keyed by the platform index to "true" and syncs it with
            // SyncStrategy.Everyone().
            ServerEntitySystemManager.UpdateEntityParameter(Entity,index.ToString(),"true",SyncStrategy.Everyone(),true);

            if (_activeIndex == Solution.Count)
            {
                InitiateVictory();
            }
        }
        else
        {
            InitiateFailure();
        }
        
    }

    [Unmanaged] WorldModel _worldModel;
    private string _leverName;

    /// <inheritdoc />
    public override void WorldLoad()
    {
        ServerGameState.Worlds.TryGetValue(Entity.System.WorldId, out _worldModel);

    }

    public override void EntityInitialize()
    {
        // _entities must exist before the first Update, because CheckIfPlayerInArea clears it on
        // every call.
        _entities = new List<EntityWrapper>();

        int width = Parameters.GetInt("tile_width", 6);
        int height = Parameters.GetInt("tile_height", 6);
          
        _leverName = Parameters.GetString("activation_id", "123");
        // A width or height of 1 or less throws ArgumentException, so the grid is always at least
        // 2 by 2.
        if (width <= 1)
        {
            throw new ArgumentException("Width can't be less or equal to 1");
        }
        if (height <= 1)
        {
            throw new ArgumentException("Height can't be less or equal to 1");
        }
        // The fields have to be stored before the path is generated, because GenerateSolution
        // reads _width and _height rather than these locals.
        _width = width;
        _height = height;
        
        // Creates the sequence needed by the player to complete the puzzle
        Solution = GenerateSolution(10);
        
        
        //Spawn Platforms
        SpawnBoard(out _platforms, _width, _height, Entity.Position, out Board);

        // Activates the inactive state.
        State = States.Inactive;
    }
    
    public override void Update(GameTime gameTime)
    {
        // Timer keeps advancing in every state and is zeroed when the display starts.
        Timer += Entity.Fdt;
        
        if (!_puzzleActive)
        {
            return;
        }
        
        // A positive activation value starts the puzzle only from Inactive; later changes to it
        // have no effect.
        if (_worldModel.Get(_leverName) > 0 && State == States.Inactive)
        {
            // Starts the puzzle displaying logic and the sequence logic.
            State = States.DisplayingSolution;
            Timer = 0;
        }
        
        if (State == States.DisplayingSolution)
        {
            _timeBetweenLightDisplay -= Entity.Fdt;
            // Example: with one step per 0.7, a 10-step path is sent over 10 ticks, ending at 7.0,
            // and the reset follows on the 11th tick, at 7.7.
            if (_timeBetweenLightDisplay <= 0)
            {
                _timeBetweenLightDisplay = 0.7f;
                // After the last step has been shown, ResetPlatforms(false) clears the board on
                // clients and the state moves to PuzzleActive; returning here skips base.Update
                // for this frame.
                if (DisplayIndex == Solution.Count)
                {
                    // ResetBoard
                    ResetPlatforms(false);
                    State = States.PuzzleActive;
                    return;
                }
                else
                {
                    // Turns the path cell back into its platform index; Board holds each cell
                    // once, so the lookup finds it.
                    int sequenceOfIndexes = Array.IndexOf(Board, Solution[DisplayIndex]);
                    
                    EntitiesControllerMessage entitiesControllerMessage = new EntitiesControllerMessage()
                    {
                        EntityId = Entity.Id,
                        Message = new SequencePuzzleMessage()
                        {
                            IndexOfActivatedPlatform = sequenceOfIndexes,
                            IndexOfDeactivatedPlatform = PreviousIndex,
                        },
                    };
                    // The message goes to clients around the entity's 2D position in the world
                    // currently being updated.
                    ServerServices.EntityServerService.SendEntitiesControllerMessage(entitiesControllerMessage, Entity.Position2, ServerTempState.CurrentlyUpdatingWorldId);

                    PreviousIndex = sequenceOfIndexes;
                    DisplayIndex++;
                }
            }


        }

        if (State == States.PuzzleActive)
        {
            // look for players on the platforms
            for (int i = 0; i < _platforms.Count; i++)
            {
                SequencePuzzlePlatform platform = _platforms[i];
                
                CheckIfPlayerInArea(platform,i);
            }
        }
        
        base.Update(gameTime);
    }

    /// <summary>
    /// Lays out platforms row by row, matching Board's order. Platform i is offset 18 units per
    /// column and 18 per row. Example for width 6: i = 7 is column 1, row 1, offset (18, 18).
    /// </summary>
    public static void SpawnBoard(out List<SequencePuzzlePlatform> outPlatforms,int width, int height, Vector3 entityPos, out Point[] board)
    {
        outPlatforms = new List<SequencePuzzlePlatform>();
        outPlatforms.Clear();
        board = new Point[width * height];
        
        entityPos = VectorExtension.ToXzy(entityPos);
        for (int i = 0; i < width * height; i++)
        {
            Vector2 offsetNum = new Vector2((i % width) * 18, (i / width) * 18); // 18f is the spacing between tiles
            
            outPlatforms.Add(new SequencePuzzlePlatform
            {
                Position = entityPos + offsetNum.ToVector3Xz(),
                IsActive = false
            });
            
            board[i] = new Point(i%width, i/width);
        }
    }

    /// <summary>
    /// The order makes (dir + 2) % 4 the opposite direction: 0 is +X, 1 is +Y, 2 is -X and 3 is -Y.
    /// </summary>
    static readonly Point[] Directions = new Point[]
    {
        new Point(1, 0),
        new Point(0, 1),
        new Point(-1, 0),
        new Point(0, -1)
    };
    
    public List<Point> GenerateSolution(int length)
    {
        if (length < 1)
        {
            throw new ArgumentException("Length can't be less than 1");
        }

        Random random = SharedGlobals.Random;
        int direction = random.Next(4);
        // Even directions start on the left or right edge, which has _height cells, and odd
        // directions on the top or bottom, which has _width cells. Edges longer than 2 leave out
        // their corners, so a height of 6 gives c from 1 to 4.
        int edgeEntryLocationCount = direction % 2 == 0 ? _height : _width;
        int offsetFromBorder = 0;
        if (edgeEntryLocationCount > 2)
        {
            offsetFromBorder++;
            edgeEntryLocationCount -= 2;
        }
        int c = offsetFromBorder + random.Next(edgeEntryLocationCount);
        var start = direction switch
        {
            0 => new Point(_width - 1, c),
            1 => new Point(c, _height - 1),
            2 => new Point(0, c),
            3 => new Point(c, 0),
            _ => new Point()
        };
	    
        var solution = new List<Point>() { start };
        // The direction picks the edge the path starts on, and prevDirection points away from that
        // edge. The first step therefore cannot head back out and is weighted toward moving
        // straight inward.
        var prevDirection = (direction + 2) % 4;
        var possibleDirections = new List<int>(4);
        
        // Rejects the reverse of the last move and any cell already on the path. Half the time a
        // straight continuation is added twice, so the path leans toward going straight.
        void AddPossibleDirection(int dir)
        {
            // No U-turns!
            if ((prevDirection + 2)%4 == dir)
            {
                return;
            }
            var next = solution[^1] + Directions[dir];
            if(solution.Contains(next))
            {
                return;
            }
            possibleDirections.Add(dir);

            if (prevDirection == dir && random.NextBool())
            {
                possibleDirections.Add(dir);
            }
        }
        
        // Requests longer than the cell count are capped at the cell count minus two; a 6-by-6
        // board asked for 40 steps gives 34. Shorter requests are kept as given.
        int maxLength = _width * _height - 2;
        if (length > _width * _height)
        {
            // The solution can only go through each square once 
            length = maxLength;
        }

        while (solution.Count < length)
        {
            var prev = solution[^1];
            possibleDirections.Clear();
            // Only directions that stay on the board are offered.
            if(prev.X != _width - 1)
            {
                AddPossibleDirection(0);
            }
            if(prev.X != 0)
            {
                AddPossibleDirection(2);
            }
            if(prev.Y != _height - 1)
            {
                AddPossibleDirection(1);
            }
            if(prev.Y != 0)
            {
                AddPossibleDirection(3);
            }

            // On a dead end the whole path is regenerated from a new random start instead of
            // backtracking.
            if (possibleDirections.Count == 0)
            {
                return GenerateSolution(length);
            }
            
            prevDirection = possibleDirections[random.Next(0, possibleDirections.Count)];
            prev += Directions[prevDirection];
            solution.Add(prev);
        }

        return solution;
    }

    private void UpdateState()
    {
        // Example: platforms 0 and 2 lit give 1 + 4 = 5, stored as "5" under parameter "a".
        long newState = 0;
        int index = 0;
        foreach (SequencePuzzlePlatform plat in _platforms)
        {
            if (plat.IsActive)
            {
                // One bit per platform; a long holds the bits of up to 64 platforms.
                newState += 1L << index;
                
            }
            index++;
        }
        Parameters.Dictionary["a"] = newState.ToString();
    }

    private void InitiateVictory()
    {
        // Victory only counts while the puzzle is active.
        if (State != States.PuzzleActive)
        {
            return;
        }
        _puzzleActive = false;
        
        // The chest appears 48 units along X and 32 lower in Y than the puzzle entity, in the same
        // world, and receives this puzzle's parameters.
        ServerHiddenTreasureController.SpawnChestFromEntity(new Vector3(Entity.Position.X + 48, Entity.Position.Y - 32, Entity.Position.Z),Entity.System.WorldId,Parameters,ServerChestController.LootableChestType.Minor,ChestStyle.NoSpecialBehaviors);
    }
    
    private void InitiateFailure()
    {
        // Update starts the display only from Inactive and checks platforms only in PuzzleActive,
        // so nothing in this class moves the puzzle on from PuzzleFailed.
        State = States.PuzzleFailed;
        ResetPlatforms(true);
    }
    
    public void ResetPlatforms(bool puzzleFailed)
    {
        // Clears progress and display counters and unlights every platform before publishing the
        // empty bitmask.
        PreviousIndex = 0;
        DisplayIndex = 0;
        _activeIndex = 0;
        foreach (SequencePuzzlePlatform plat in _platforms)
        {
            plat.IsActive = false;
        }
        UpdateState();

        // Clients get a reset message that also says whether the reset follows a failure.
        EntitiesControllerMessage entitiesControllerMessage = new EntitiesControllerMessage()
        {
            EntityId = Entity.Id,
            Message = new SequencePuzzleMessage()
            {
                ResetPlatforms = true,
                PuzzleFailed = puzzleFailed,
            }
        };

        ServerServices.EntityServerService.SendEntitiesControllerMessage(entitiesControllerMessage, Entity.Position2, ServerTempState.CurrentlyUpdatingWorldId);
    }

    /// <summary>
    /// Renders one text row per Y value: empty cells as "[ ]", the start as "[S]" and path step i
    /// as "[i]", followed by the start cell. Example: the third cell on the path, i = 2, is drawn
    /// as "[2]".
    /// </summary>
    public override string ToString()
    {
        // draws the board as a string.
        int[,] board = new int[_width, _height];

        for (int i = 0; i < _width; i++)  //position of the sequence on the platforms
        {
            for (int j = 0; j < _height; j++)
            {
                board[i, j] = 0;
            }
        }
        // populate the board into the chosen direction
        for (int i = 0; i < Solution.Count; i++)
        {
            var square = Solution[i];
            board[square.X, square.Y] = i + 1;
        }

        var toReturn = new StringBuilder();
        for (int j = 0; j < _height; j++)
        {
            for (int i = 0; i < _width; i++)
            {
                int generatedCode = board[i, j];
                switch (generatedCode)
                {
                    case 0:
                        toReturn.Append("[ ]");
                        break;
                    case 1:
                        toReturn.Append("[S]");
                        break;
                    default:
                        toReturn.Append($"[{generatedCode-1}]");
                        break;
                }
                
            }
            toReturn.Append('\n');
        }

        return $"{toReturn}\n START: {Solution[0]}";
    }
}

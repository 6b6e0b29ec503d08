/*
 * Builds a new game state from a config on a background thread, then waits for that thread and
 * saves the result. Progress reporting, cancellation and crash status pass between the caller and
 * the generator thread through static fields of WorldGeneratorContext. StartGenerating must run
 * before FinishGenerating, and since a Thread can be started only once, each manager can run one
 * generation. Static helpers turn a size choice into tile dimensions and build a config with
 * default tuning values.
 */
using DorleZa.Shared.Helpers;
using ObteRa.Data;
using ObteRa.Exceptions;
using ObteRa.Game;
using ObteRa.Saving;
using static ObteRa.GameDescription;
using Microsoft.Xna.Framework;

namespace ObteRa.World.Generation
{
    public class WorldGenerationManager
    {
        /// <summary>
        /// Created in the constructor but started only by StartGenerating; a second Start on the
        /// same thread throws ThreadStateException.
        /// </summary>
        public readonly Thread GeneratorThread;

        public WorldGenerationManager()
        {
            // As a background thread it does not keep the process alive when the application
            // exits.
            GeneratorThread = new Thread(StartGenerateNewGameState)
            {
                IsBackground = true,
                Name = "WorldGenerator",
                Priority = ThreadPriority.Highest
            };
        }

        public void StartGenerating(GameConfig gameConfig, Action<float, string> generatorProgressCallback)
        {
            // The context fields are reset before Start, so the new thread never sees a stop or
            // crash flag left over from an earlier run.
            WorldGeneratorContext.GeneratorProgressCallback = generatorProgressCallback;
            WorldGeneratorContext.StopGenerating = false;
            WorldGeneratorContext.WorldGeneratorCrash = false;

            ServerGameState.Config = gameConfig;

            generatorProgressCallback?.Invoke(0f, "CreateWorld_PreparingGenerator");

            GeneratorThread.Start();
        }

        public List<(string filePath, object dataObject)> FinishGenerating()
        {
            // Blocks until the thread ends, whether it finished, was stopped or crashed; saving
            // then runs on the calling thread.
            GeneratorThread.Join();
            // Cleared after the join so no further progress reports reach the caller.
            WorldGeneratorContext.GeneratorProgressCallback = null;
            return GameSaveManager.SaveGameState(false);
        }

        private void StartGenerateNewGameState()
        {
            var serverDataSetup = new Data.ServerDataSetups.ServerDataSetup();
            
            try
            {
                // Data setup runs on the generator thread itself, inside the try, so a failure here
                // is flagged as a crash like one of the generation.
                serverDataSetup.SetupDataFileLoading();
                serverDataSetup.Setup();
                ServerGameSetup.SetupNewGameState(ServerGameState.Config);
            }
            catch (WorldGeneratorStopException)
            {
                // A stop exception counts as a cancel, not a failure, so only the callback is
                // cleared and the crash flag stays false.
                WorldGeneratorContext.GeneratorProgressCallback = null;
            }
            catch (Exception ex)
            {
                WarningHelper.Warning($"Exception when generating world: \n{ex}");
                // The exception does not leave this thread, so this flag is how the caller learns
                // that generation failed.
                WorldGeneratorContext.WorldGeneratorCrash = true;
            }
        }

        public void CancelGeneration()
        {
            // Only sets a flag; nothing here interrupts the thread, which ends when code that
            // reads the flag stops it.
            WorldGeneratorContext.StopGenerating = true;
        }

        public static Point GetWorldSize(WorldSize size)
        {
            // Each size is a square measured in tiles, for example Medium gives 3072 by 3072; any
            // unlisted value throws.
            return size switch
            {
                WorldSize.Tiny => new Point(1024, 1024),
                WorldSize.Small => new Point(2048, 2048),
                WorldSize.Medium => new Point(3072, 3072),
                WorldSize.Large => new Point(4096, 4096),
                _ => throw new ArgumentOutOfRangeException()
            };
        }

        public static GameConfig CreateGameConfig(Point worldTileSize, bool skipWorldGen = false, bool singleBiome = false,
            bool proceduralGeneration = false, int seed = 0, string singleBiomeSelect = "")
        {
            // skipWorldGen is inverted into GenerateWorld, so the default of false means the world
            // is generated.
            return new GameConfig
            {
                WorldSize = worldTileSize,
                ChunkSize = new Point(32, 32),
                PlayerViewSize = new Point(42, 36),
                TileSize = new Point(16, 16),

                GenerateWorld = !skipWorldGen,
                SingleBiome = singleBiome,
                SingleBiomeId = singleBiomeSelect,

                ProceduralChunkEntitiesGeneration = proceduralGeneration,

                DayNightCycleSpeedMultiplier = 1f,
                CropGrowthSpeedMultiplier = 1f,
                JobTickSpeedMultiplier = 1f,
                JobProgressMultiplier = 1f,
                DisableDash = false,

                CheatsEnabled = true,
                EntityGeneratorStepSize = 1,

                CitizenExperienceMultiplier = 1f,
                DisableSpawnSystem = false,

                FuelDrainMultiplier = 0.01f,
                TownBuildingRadius = 32f,

                WorldSeed = seed,
                RepeatableOfferingRepeatMultiplier = 1.25f,
                
                EntitySpawnRateMultiplier = 1f,
                BuildAppealHappinessStepCurve = [6, 16, 32, 64, float.MaxValue],
                BuildingAppealHappinessStepValue = 1f,
                TradeRoutesDistancePerSecond = 64,
                BaseCitizenSacrificeWorship = 5f,
                ChanceToGenerateCitizenRequest = 0.10f
            };
        }
    }
}

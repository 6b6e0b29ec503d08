using System;
using System.Collections.Generic;
using System.Linq;
using Calratec.GameModels;
using Calratec.Graphics;
using Calratec.Graphics.Effects;
using Calratec.Input;
using Calratec.LegacyUI;
using Calratec.Multiplayer.Services;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Tiled;
using ImGuiNET;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Calratec.Entities;

namespace Calratec.World
{
    public static class OldInteriorWorldHandler
    {
        public static readonly Dictionary<string, World> LoadedWorlds = new Dictionary<string, World>(StringComparer.OrdinalIgnoreCase);
        public static readonly List<WorldData> ActiveWorlds = new List<WorldData>();

        public static World MainWorld = null;
        public static bool UpdatingWorlds = false;

        private static readonly float EdgePreviewDistanceSq = 80f * 80f;
        public static readonly List<WorldData> WorldsToAdd = new List<WorldData>();

        private static TransportNodeInstance _currentNodeInstance = null;
        private static bool _isInsideTransport = false;

        private static int _transitionState = 0;
        private static double _transitionTime = 0;
        private static readonly WorldData DummyWorld = new(null, 0, 0);
        public static WorldData CurrentWorld = DummyWorld;

        public static bool EntityInfoBoxesImgui = false;
        public static bool EntityAuraInfoImgui = false;

        private static bool _transportQueued = false;
        private static World _queuedWorld = null;

        public static void Transport(Vector3 offset, World newWorld)
        {
            ClearActiveWorlds();
            SetMainWorld(newWorld);
            Globals.Game.Player.Position += offset;

            Globals.Game.Camera.X += offset.X;
            Globals.Game.Camera.Y += offset.Y;

            GameState.ProjectileSystem.MoveAll(offset);
            ParticleSystem.MoveAll(offset);
            PickupTextManager.Text.Clear();
        }

        private static void TryTransport(TransportNodeInstance node)
        {
            if (string.IsNullOrWhiteSpace(node.TargetMapName) || string.IsNullOrWhiteSpace(node.TargetNodeName))
            {
                return;
            }

            World targetWorld;
            if (node.TargetMapName == MainWorld.Name)
            {
                targetWorld = MainWorld;
            }
            else
            {
                targetWorld = Load(node.TargetMapName);
            }

            if (targetWorld == null)
            {
                return;
            }

            try
            {
                TransportNodeInstance targetNode = targetWorld.Nodes[node.TargetNodeName];
                Vector3 offset = targetNode.Position - node.Position;

                if (targetNode.Size != node.Size)
                {
                    WarningHelper.Warning($"Mismatched transport node sizes {node.Size} -> {targetNode.Size} | '{MainWorld.Name}::{node.Name}' -> '{node.TargetMapName}::{targetNode.Name}'");
                    Shared.Entity.EntityWrapper player = Globals.Game.Player;
                    Vector3 playerRelativeVector = player.Position - node.Position;
                    Vector3 toTransform = playerRelativeVector / node.Size * targetNode.Size - playerRelativeVector;
                    Shared.Entity.EntityWrapper entityWrapper = player;
                    entityWrapper.Position += toTransform;
                }

                Transport(offset, targetWorld);

                BlindEffect blindEffect = new BlindEffect(Globals.Game, Globals.Game.Player.Position.ToScreenSpace(), 6)
                {
                    HoleSource = Globals.Game.Player.Position.ToScreenSpace(),
                    Multiplier = new(-1, -1, -1),
                    Time = 1,
                    Speed = 3
                };
                Globals.Game.PostProcess.AddEffect(blindEffect);

                _isInsideTransport = true;
                _currentNodeInstance = targetNode;
                if (node.Type == TransportNodeType.Door)
                {
                    Globals.Game.Camera.Fix();
                    ParticleSystem.RemoveAll();
                }
                else if (node.Type == TransportNodeType.Worlddoor)
                {
                    _transitionState = 0;
                    Globals.Game.Camera.CurrentX += offset.X;
                    Globals.Game.Camera.CurrentY += offset.Y;
                    LoadActiveWorld(targetNode);
                }
                else if (node.Type == TransportNodeType.Edgedoor)
                {
                    _transitionState = 1;
                    _transitionTime = 0;

                    float screenX = Globals.Game.Camera.CurrentX + offset.X;
                    float screenY = Globals.Game.Camera.CurrentY + offset.Y;

                    Globals.Game.Camera.Fix();

                    float cameraX = Globals.Game.Camera.X;
                    float cameraY = Globals.Game.Camera.Y;

                    Globals.Game.Camera.Transitioning = true;
                    Globals.Game.Camera.CurrentX = screenX;
                    Globals.Game.Camera.CurrentY = screenY;
                    Globals.Game.Camera.X = cameraX;
                    Globals.Game.Camera.Y = cameraY;
                    Globals.Game.Camera.Following = false;
                    Globals.Game.Camera.SetSpeed(0);

                    Globals.Game.Player.AccelerationScale = 1920f;
                    Globals.Game.Player.Acceleration = targetNode.Direction.DirectionToVector3() * 0.7f;
                    Globals.Game.Player.Direction = targetNode.Direction;

                    LoadActiveWorld(targetNode);
                }
            }
            catch (KeyNotFoundException)
            {
            }
        }

        private static void LoadActiveWorld(TransportNodeInstance node)
        {
            if (node.TargetMapName == null || node.TargetNodeName == null)
            {
                return;
            }

            World targetWorld = Load(node.TargetMapName);
            if (targetWorld == null)
            {
                return;
            }

            TransportNodeInstance targetNode = targetWorld.Nodes[node.TargetNodeName];

            int worldX = (int)(node.Position.X - targetNode.Position.X);
            int worldY = (int)(node.Position.Y - targetNode.Position.Y);

            if (node.ActiveWorld == null)
            {
                foreach (WorldData world in ActiveWorlds)
                {
                    if (world.ToBeRemoved && world.World.Name == targetWorld.Name && world.Position == new Point(worldX, worldY))
                    {
                        node.ActiveWorld = world;
                        world.ToBeRemoved = false;
                        return;
                    }
                }
                node.ActiveWorld = new WorldData(targetWorld, worldX, worldY);
                AddActiveWorld(node.ActiveWorld);
            }
            else
            {
                node.ActiveWorld.ToBeRemoved = false;
                AddActiveWorld(node.ActiveWorld);
            }
        }

        public static void CreateImGui()
        {
            foreach (WorldData world in ActiveWorlds)
            {
                if (ImGui.TreeNode(world.World.Name + " entities"))
                {
                    EntitySystemImGui.CreateImGui(world.World.EntitySystem);
                    ImGui.TreePop();
                }

                if (ImGui.TreeNode(world.World.Name + " audio"))
                {
                    world.World.AudioWorld.CreateImGui();
                    ImGui.TreePop();
                }

                ImGui.Checkbox("Entity info boxes", ref EntityInfoBoxesImgui);
                if (EntityInfoBoxesImgui)
                {
                    EntitySystemImGui.CreateImguiInfoBoxes(world.World.EntitySystem, string.Empty, false);
                }

                ImGui.Checkbox("Entity auras", ref EntityAuraInfoImgui);
                if (EntityAuraInfoImgui)
                {
                    EntitySystemImGui.CreateAuraImguiInfoBoxes(world.World.EntitySystem);
                }

                ImGui.Checkbox("Render hitboxes", ref Globals.GameProperties.showHitBoxes);
            }
        }

        public static void Update(GameTime gt)
        {
            float dt = (float)gt.ElapsedGameTime.TotalSeconds;
            foreach (WorldData worldData in WorldsToAdd)
            {
                worldData.World.WorldLoad();
                ActiveWorlds.Add(worldData);
            }
            WorldsToAdd.Clear();

            UpdatingWorlds = true;
            foreach (WorldData worldData in ActiveWorlds)
            {
                CurrentWorld = worldData;
                worldData.World.Update(gt);
            }
            CurrentWorld = DummyWorld;
            UpdatingWorlds = false;

            if (_transportQueued)
            {
                _transportQueued = false;
                Transport(Vector3.Zero, _queuedWorld);
            }

            UpdateWorldTransitions(dt);
        }

        public static void UpdateWorldTransitions(float dt)
        {
            Shared.Entity.EntityWrapper player = Globals.Game.Player;
            bool wasInside = false;
            World world = MainWorld;
            Vector3 position = player.Position;
            foreach ((string _, TransportNodeInstance node) in world.Nodes)
            {
                if (Globals.CreatorMode && node.TargetMapName != MainWorld.Name)
                {
                    continue;
                }
                if (node.Type == TransportNodeType.Worlddoor)
                {
                    if (Vector3.DistanceSquared(node.Position, position) < EdgePreviewDistanceSq)
                    {
                        if (node.ActiveWorld == null)
                        {
                            LoadActiveWorld(node);
                        }
                    }
                    else if (node.ActiveWorld != null)
                    {
                        RemoveActiveWorld(node.ActiveWorld);
                        node.ActiveWorld = null;
                    }
                }

                if (node.Contains(position))
                {
                    if (!_isInsideTransport)
                    {
                        TryTransport(node);
                    }

                    wasInside = true;
                }
            }
            if (_isInsideTransport && !wasInside)
            {
                if (Vector2.Dot(_currentNodeInstance.Direction.DirectionToVector2(), (player.Position - _currentNodeInstance.Position).ToVector2()) < 0f)
                {
                    WarningHelper.Warning($"\nPlayer walked backwards from node '{MainWorld.Name}.{_currentNodeInstance.Name}', transporting back to '{_currentNodeInstance.TargetMapName}.{_currentNodeInstance.TargetNodeName}'.");
                    WarningHelper.Warning($"Player position: {player.Position}, Node Position: {_currentNodeInstance.Position}, Dot Product: {Vector2.Dot(_currentNodeInstance.Direction.DirectionToVector2(), (player.Position - _currentNodeInstance.Position).ToVector2())}, DirV: {_currentNodeInstance.Direction.DirectionToVector2()}");
                    TryTransport(_currentNodeInstance);
                }

                _isInsideTransport = false;
            }

            if (_transitionState == 0)
            {
                if (ActiveWorlds.Count(item => item.Preview) >= 1)
                {
                    Globals.Game.Camera.Transitioning = true;
                    return;
                }

                if (ActiveWorlds.Count > 1)
                {
                    Globals.Game.Camera.Transitioning = false;
                    if (Globals.Game.Camera.IsCurrentWithinBoundary())
                    {
                        Globals.Game.Camera.Following = true;

                        foreach (WorldData activeWorld in ActiveWorlds)
                        {
                            if (activeWorld.ToBeRemoved)
                            {
                                activeWorld.Dispose();
                            }
                        }
                        ActiveWorlds.RemoveAll(item => item.ToBeRemoved);
                    }
                }
            }
            else if (_transitionState == 1 && ActiveWorlds.Count > 1)
            {
                if (Globals.Game.Camera.IsCurrentWithinBoundary() || _transitionTime > 5)
                {
                    if (wasInside && _transitionTime < 2)
                    {
                        _transitionTime += dt;
                        return;
                    }
                    Globals.Game.Camera.Following = true;
                    Globals.Game.Camera.Transitioning = false;

                    foreach (WorldData activeWorld in ActiveWorlds)
                    {
                        if (activeWorld.World != MainWorld)
                        {
                            activeWorld.Dispose();
                        }
                    }
                    ActiveWorlds.RemoveAll(item => item.World != MainWorld);
                }
                else
                {
                    _transitionTime += dt;
                    return;
                }
            }
        }

        public static void QueueTransport(World world)
        {
            _transportQueued = true;
            _queuedWorld = world;
        }

        public static void CheckEntityVsTerrainCollision(Shared.Entity.EntityWrapper wrapper, ref Vector2 position, ref Vector3 velocity, Vector2 nextPosition, float z, CollisionMasks mask, CollisionShape shape)
        {
            foreach (WorldData world in ActiveWorlds)
            {
                world.World.TerrainCollisions.CheckEntityVsTerrainCollision(wrapper, ref position, ref velocity, nextPosition, z, mask, shape, (world.Position - CurrentWorld.Position).ToVector2());
            }
        }

        public static void CheckMovableObjectVsTerrainCollision(float dt, ref Vector2 position, ref Vector3 velocity, Vector2 nextPosition, float z, CollisionMasks mask, CollisionShape shape)
        {
            foreach (WorldData world in ActiveWorlds)
            {
                world.World.TerrainCollisions.CheckMovableObjectVsTerrainCollision(dt, ref position, ref velocity, nextPosition, z, mask, shape, (world.Position - CurrentWorld.Position).ToVector2());
            }
        }

        public static void Draw(SpriteBatch batch, TileEffectEnum tileEffect)
        {
            CustomSpriteBatch customBatch = Globals.CustomSpriteBatch.Reset(batch);
            foreach (WorldData world in ActiveWorlds)
            {
                customBatch.SetOrigin(world.Position.X, world.Position.Y);
                world.World.Map.Draw(customBatch, tileEffect);
            }
        }

        public static void DrawBottom(SpriteBatch batch, TileEffectEnum tileEffect)
        {
            CustomSpriteBatch customBatch = Globals.CustomSpriteBatch.Reset(batch);
            foreach (WorldData world in ActiveWorlds)
            {
                customBatch.SetOrigin(world.Position.X, world.Position.Y);
                world.World.Map.DrawBottom(customBatch, tileEffect);
            }
        }

        public static void DrawTop(SpriteBatch batch)
        {
            CustomSpriteBatch customBatch = Globals.CustomSpriteBatch.Reset(batch);
            foreach (WorldData world in ActiveWorlds)
            {
                customBatch.SetOrigin(world.Position.X, world.Position.Y);
                world.World.Map.DrawTop(customBatch);
            }
        }

        public static void BeforeRender()
        {
            foreach (WorldData world in ActiveWorlds)
            {
                world.World.EntitySystem.BeforeRender();
            }
        }

        public static World LoadDummyWorld()
        {
            World world = new("Dummy world");
            MainWorld = world;
            AddActiveWorld(new(world, 0, 0));
            return world;
        }

        public static World Load(string mapName, bool reload = false)
        {
            mapName = mapName.Replace('\\', '/');
            if (reload || !LoadedWorlds.TryGetValue(mapName, out World world))
            {
                DorleZa.Shared.Models.World worldData = WorldLoader.LoadWorld(mapName);
                if (worldData == null)
                {
                    ConnectService.ErrorDisconnect(DisconnectReason.MissingData, Shared.Text.StringDefinitions.GetFormatString("ConnectionError_Content2", mapName, "0x2"));
                    return DummyWorld.World;
                }
                else
                {
                    world = new(worldData);
                }
                LoadedWorlds[mapName] = world;
            }
            return world;
        }

        public static void SetMainWorld(World world)
        {
            MainWorld = world;
            AddActiveWorld(new(world, 0, 0));
        }

        public static void SetMainWorldAndClearActive(World world)
        {
            ClearActiveWorlds();
            SetMainWorld(world);
        }

        public static void AddActiveWorld(WorldData activeWorld)
        {
            if (UpdatingWorlds)
            {
                WorldsToAdd.Add(activeWorld);
            }
            else
            {
                ActiveWorlds.Add(activeWorld);
                activeWorld.World.WorldLoad();
            }
        }

        public static void RemoveActiveWorld(WorldData activeWorld)
        {
            activeWorld.ToBeRemoved = true;
        }

        public static void ActuallyRemoveActiveWorld(WorldData activeWorld)
        {
            activeWorld.Dispose();
            ActiveWorlds.Remove(activeWorld);
        }

        private static void ClearActiveWorlds()
        {
            foreach (WorldData activeWorld in ActiveWorlds)
            {
                activeWorld.Dispose();
            }
            ActiveWorlds.Clear();
        }

        public static void Reload(World mainWorld)
        {
            World oldMainWorld = MainWorld;
            MainWorld = null;
            ClearActiveWorlds();
            Load(mainWorld.Name, true);
            oldMainWorld.EntitySystem.RemoveAll(Shared.Entity.Components.Component.ALL, new() { RemoveType = Shared.Entity.EntityRemoveType.WorldChange });
            ParticleSystem.RemoveAll();

            GameState.ProjectileSystem.RemoveAll();
            PickupTextManager.Text.Clear();
        }

        public static void RemoveExtraWorlds()
        {
            foreach (WorldData world in ActiveWorlds)
            {
                if (world.World != MainWorld)
                {
                    world.ToBeRemoved = true;
                    world.Dispose();
                }
            }
            ActiveWorlds.RemoveAll(world => world.ToBeRemoved);
        }

        public static float HeightAtPoint(Vector2 position, float z)
        {
            float point = float.MinValue;
            foreach (WorldData world in ActiveWorlds)
            {
                if (world.Position.X > position.X ||
                    world.Position.Y > position.Y ||
                    world.Position.X + world.World.Map.PixelWidth < position.X ||
                    world.Position.Y + world.World.Map.PixelHeight < position.Y)
                {
                    continue;
                }
                float pointTmp = world.World.HeightAtPointLookup.HeightAtPoint(position - world.Position.ToVector2(), z);
                if (point < pointTmp)
                {
                    point = pointTmp;
                }
            }
            return point;
        }

        public static void ResetTiles()
        {
        }
    }

    public class WorldData
    {
        public readonly World World;
        public Point Position;
        public bool ToBeRemoved;
        public bool Preview;

        public WorldData(World world, int x, int y)
        {
            this.World = world;
            this.Position = new Point(x, y);
        }

        public void Dispose()
        {
            World.WorldUnload();
        }

        public override string ToString()
        {
            return $"{World.Name} X:{Position.X} Y:{Position.Y}";
        }
    }

    public class TransportNodeInstance
    {
        public readonly string Name;
        public Vector3 Position;
        public readonly Vector3 Size;
        public readonly string TargetMapName;
        public readonly string TargetNodeName;
        public readonly float Direction;
        public readonly TransportNodeType Type;
        public WorldData ActiveWorld = null;

        public readonly TiledObject TiledObject = null;
        public AxisAlignedBox? Box = null;

        public TransportNodeInstance(TiledObject tiledObject)
        {
            this.TiledObject = tiledObject;
            this.Name = tiledObject.Name;
            this.Position = tiledObject.GetPositionVector().ToVector3Xy();
            this.Size = tiledObject.GetSizeVector().ToVector3Xyz(10000f);

            this.TargetMapName = tiledObject.Properties.GetString("map", "");
            this.TargetNodeName = tiledObject.Properties.GetString("node", "");
            this.Direction = tiledObject.Properties.GetInt("direction", 0);
            this.Type = Enum.Parse<TransportNodeType>(tiledObject.Properties.GetString("type", "door"), true);
        }

        public TransportNodeInstance(TransportNodeData transportNodeData, AxisAlignedBox box)
        {
            this.Box = box;
            this.Name = transportNodeData.Name;
            this.Position = box.MinCorner;
            this.Size = box.Size;

            this.TargetMapName = transportNodeData.TargetMapName;
            this.TargetNodeName = transportNodeData.TargetNodeName;
            this.Direction = transportNodeData.Direction;
            this.Type = transportNodeData.Type;
        }

        public bool Contains(Vector3 point)
        {
            if (TiledObject != null)
            {
                return TiledObject.Contains(point.ToVector2());
            }

            if (Box != null)
            {
                return Box.Value.Contains(point);
            }

            return false;
        }

        public override string ToString()
        {
            return $"{{Node: \"{Name}\", Direction: \"{Direction}\", Target: \"{TargetNodeName}\", TargetMap: \"{TargetMapName}\"}}";
        }
    }
}

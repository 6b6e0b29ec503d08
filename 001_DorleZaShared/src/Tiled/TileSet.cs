/*
 * Loads a Tiled tileset from its XML node and draws its tiles with SpriteBatch. The constructor
 * reads the tile size, the per-effect images, and the per-tile animations and collision object
 * groups, keyed by local tile id. With a null ContentManager it reads only the sizes and tile
 * count and leaves the images and both dictionaries null. Render draws static tiles with their
 * flip flags and returns false for animated ones. Callers later draw those through DrawAnimated,
 * using the frame that UpdateAnimations has advanced to.
 */
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace DorleZa.Shared.Tiled
{
    public class TileSet
    {
        public readonly string Name;
        public readonly int TileWidth, TileHeight;
        public readonly int TileCount;
        /// <summary>
        /// Size of the tile sheet in whole tiles, as columns and rows.
        /// </summary>
        private readonly int _width, _height;
        public readonly Dictionary<TileEffectEnum, TiledImage> Images;
        private readonly Dictionary<int, Animation> _animationDict = new();
        private readonly Dictionary<int, ObjectGroup> _collisionDict = new();
        /// <summary>
        /// Game time, in seconds, of the last animation step. UpdateAnimations skips a second call
        /// with the same time, so several callers in one frame do not advance frames twice.
        /// </summary>
        private double _lastUpdate;

        public TileSet(XmlNode tileSetNode, ContentManager content)
        {
            Name = tileSetNode.Attributes["name"].InnerText;
            TileWidth = int.Parse(tileSetNode.Attributes["tilewidth"].InnerText);
            TileHeight = int.Parse(tileSetNode.Attributes["tileheight"].InnerText);

            if (content == null)
            {
                TileCount = int.Parse(tileSetNode.Attributes["tilecount"].InnerText);
                Images = null;
                _animationDict = null;
                _collisionDict = null;
                return;
            }
            
            Images = TiledImage.LoadImages(tileSetNode.SelectSingleNode("image"), content);
            if (Images.Count == 0)
            {
                Images.Add(TileEffectEnum.Texture, new TiledImage(Content.DefaultTexture));
                WarningHelper.Warning($"Could not load image for tile set '{Name}'");
            }
            // The sheet size comes from the first image. For example, a 256x128 image with 32x32
            // tiles gives 8 columns, 4 rows and a TileCount of 32; integer division drops partial
            // tiles at the edges.
            _width = Images.First().Value.Width / TileWidth;
            _height = Images.First().Value.Height / TileHeight;
            TileCount = _width * _height;

            var random = new Random(); // Random initial frame for animated tiles.
            foreach (XmlNode tileNode in tileSetNode.ChildNodes)
            {
                if (tileNode.Name != "tile")
                    continue;

                int id = int.Parse(tileNode.Attributes["id"].InnerText);

                // Animation stuff
                XmlNode node = tileNode.SelectSingleNode("animation");
                if (node != null)
                {
                    var animation = new Animation(node.ChildNodes);
                    _animationDict.Add(id, animation);
                    // Each animated tile id has one Animation that all of its placements share,
                    // and the random start puts different animated ids out of step with each
                    // other.
                    animation.SetRandomFrame(random);
                }

                // Collision object stuff
                node = tileNode.SelectSingleNode("objectgroup");
                if (node != null)
                    _collisionDict.Add(id, new ObjectGroup(content, node));
            }
        }

        public ObjectGroup GetObjectGroup(int tile) => _collisionDict.TryGetValue(tile, out ObjectGroup group) ? group : null;

        public void UpdateAnimations(GameTime time)
        {
            if (_lastUpdate == time.TotalGameTime.TotalSeconds)
                return;
            
            _lastUpdate = time.TotalGameTime.TotalSeconds;
            foreach (var anim in _animationDict)
                anim.Value.Update(time);
        }

        public bool Render(SpriteBatch batch, int tile, int x, int y, uint flips)
        {
            // Animated tiles are not drawn here; the false result tells TileSetCollection to
            // record them for DrawAnimated.
            if (_animationDict.ContainsKey(tile))
                return false;

            float angle = 0;
            SpriteEffects effects = SpriteEffects.None;
            // These are Tiled's flag bits: 0x20000000 diagonal, 0x80000000 horizontal, 0x40000000
            // vertical. Diagonal sets a quarter turn plus a horizontal flip, and each further flag
            // triples the angle and toggles its own flip. For example, diagonal plus horizontal
            // gives -3π/2, which equals +π/2, and the two horizontal flips cancel out. Horizontal
            // alone leaves the angle at 0 and only flips.
            if ((flips & 0x20000000u) != 0)
            {
                angle = (float) -Math.PI / 2;
                effects = SpriteEffects.FlipHorizontally;
            }

            if ((flips & 0x80000000u) != 0)
            {
                angle *= 3;
                effects ^= SpriteEffects.FlipHorizontally;
            }

            if ((flips & 0x40000000u) != 0)
            {
                angle *= 3;
                effects ^= SpriteEffects.FlipVertically;
            }

            // Drawing at the cell centre with the origin at the tile centre keeps rotation and
            // flips inside the cell. For the source rectangle, tile 10 in an 8-column sheet of
            // 32-pixel tiles is column 2, row 1, giving (64, 32, 32, 32).
            batch.Draw(Images[TileEffectEnum.Texture].Texture,
                new Vector2((x + 0.5f) * TileWidth, (y + 0.5f) * TileHeight),
                new Rectangle(tile % _width * TileWidth, tile / _width * TileHeight, TileWidth, TileHeight),
                Color.White,
                angle,
                new Vector2(0.5f * TileWidth, 0.5f * TileHeight),
                1f, effects,
                0f);
            return true;
        }
        
        public bool Render(SpriteBatch batch, TileEffectEnum tileEffect, int tile, int x, int y, uint flips)
        {
            // Works like the overload above, except that the texture comes from the chosen
            // effect's image. TileSetCollection skips sets without that image before calling here.
            if (_animationDict.ContainsKey(tile))
                return false;

            float angle = 0;
            SpriteEffects effects = SpriteEffects.None;
            if ((flips & 0x20000000u) != 0)
            {
                angle = (float) -Math.PI / 2;
                effects = SpriteEffects.FlipHorizontally;
            }

            if ((flips & 0x80000000u) != 0)
            {
                angle *= 3;
                effects ^= SpriteEffects.FlipHorizontally;
            }

            if ((flips & 0x40000000u) != 0)
            {
                angle *= 3;
                effects ^= SpriteEffects.FlipVertically;
            }

            batch.Draw(Images[tileEffect].Texture,
                new Vector2((x + 0.5f) * TileWidth, (y + 0.5f) * TileHeight),
                new Rectangle(tile % _width * TileWidth, tile / _width * TileHeight, TileWidth, TileHeight),
                Color.White,
                angle,
                new Vector2(0.5f * TileWidth, 0.5f * TileHeight),
                1f, effects,
                0f);
            return true;
        }

        public void DrawAnimated(SpriteBatch batch, int tile, int x, int y, Vector2 offset)
        {
            // Valid only for tile ids that have an animation, as reported by Render. Draws the
            // current frame at the cell's top-left corner plus the offset, with no rotation or
            // flips.
            var anim = _animationDict[tile];
            int currentTile = anim.GetCurrentTile();
            Rectangle rect = new Rectangle(currentTile % _width * TileWidth, currentTile / _width * TileHeight, TileWidth,
                TileHeight);
            batch.Draw(Images[TileEffectEnum.Texture].Texture, offset + new Vector2(x * TileWidth, y * TileHeight), rect,
                Color.White);
        }

        public void DrawAnimated(CustomSpriteBatch batch, int tile, int x, int y, AnimatedTile animated, Vector2 offset)
        {
            // Unlike the SpriteBatch overload, this centres the frame and applies the rotation and
            // effects stored in the AnimatedTile, tinted with the batch's colour.
            var anim = _animationDict[tile];
            int currentTile = anim.GetCurrentTile();
            Rectangle rect = new Rectangle(currentTile % _width * TileWidth, currentTile / _width * TileHeight, TileWidth,
                TileHeight);
            batch.Draw(Images[TileEffectEnum.Texture].Texture, offset + new Vector2((x + 0.5f) * TileWidth, (y + 0.5f) * TileHeight), rect,
                batch.Color, animated.Rotation, new Vector2(0.5f * TileWidth, 0.5f * TileHeight), 1f, animated.Effects, 0f);
        }

        /// <summary>
        /// Cycles through one tile's frames, each a tile id shown for a duration in milliseconds.
        /// </summary>
        class Animation
        {
            private readonly Frame[] _frames;
            /// <summary>
            /// Every frame lasts 0, so the animation stays on its current frame.
            /// </summary>
            private readonly bool _isStill;
            private int _frameId;
            private int _shownDuration;

            public Animation(XmlNodeList list)
            {
                _frames = new Frame[list.Count];

                int i = 0;
                foreach (XmlNode node in list)
                {
                    int id = int.Parse(node.Attributes["tileid"].InnerText);
                    int duration = int.Parse(node.Attributes["duration"].InnerText);
                    _frames[i++] = new Frame(id, duration);
                }

                _isStill = _frames.All(f => f.Duration == 0);
            }

            public int GetCurrentTile() => _frames[_frameId].TileId;

            public void SetRandomFrame(Random random) =>
                _frameId = random.Next(_frames.Length);

            public void Update(GameTime time)
            {
                _shownDuration += time.ElapsedGameTime.Milliseconds;
                // A frame with zero duration is passed over; if every frame lasts 0 the animation
                // stays on its current frame.
                if (_isStill)
                {
                    _shownDuration = 0;
                    return;
                }
                // Carries leftover time across frames. With two 100 ms frames, frame 0 current and
                // 250 ms shown, it steps to frame 1 with 150 left, then back to frame 0 with 50.
                // The _isStill return above keeps this loop from running forever when every
                // duration is 0.
                while (_shownDuration > _frames[_frameId].Duration)
                {
                    _shownDuration -= _frames[_frameId].Duration;
                    _frameId++;
                    _frameId %= _frames.Length;
                }
            }

            readonly struct Frame
            {
                public readonly int TileId;
                public readonly int Duration;

                public Frame(int tileId, int duration)
                {
                    TileId = tileId;
                    Duration = duration;
                }
            }
        }
    }
}

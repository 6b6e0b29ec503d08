/*
 * Holds a map's tilesets, each paired with its first global tile id, and resolves global ids to
 * the set that owns them. Render prerenders a layer: for each set it draws that set's static tiles
 * in one SpriteBatch pass, then returns the animated tiles it skipped. DrawAnimated takes that
 * list, with the same tiles array and width, and draws each animated tile's current frame.
 * UpdateAnimations advances every set's animations.
 */
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace DorleZa.Shared.Tiled
{
    public class TileSetCollection
    {
        public readonly List<TileSetWrapper> TileSets = new();

        public void Add(TileSet tileSet, int firstgid)
        {
            foreach (var tileSetWrapper in TileSets)
            {
                // Each set covers FirstGid through FirstGid + TileCount - 1, so sets must be added
                // in ascending order. After a 64-tile set at 1, a firstgid of 65 is accepted,
                // while 60 or any lower id throws.
                if (tileSetWrapper.FirstGid + tileSetWrapper.TileSet.TileCount > firstgid)
                {
                    throw new Exception("Error while loading map file, tilesets are overlapping. Try resaving the map file.");
                }
            }
            
            TileSets.Add(new TileSetWrapper(tileSet, firstgid));
        }
        
        public void UpdateAnimations(GameTime time)
        {
            foreach (var tileSetWrapper in TileSets)
                tileSetWrapper.TileSet.UpdateAnimations(time);
        }

        public List<AnimatedTile> Render(GraphicsDevice graphics, uint[] tiles, int width, int height)
        {
            List<AnimatedTile> animatedTiles = new List<AnimatedTile>();
            foreach (var tileSetWrapper in TileSets)
            {
                SpriteBatch spriteBatch = new SpriteBatch(graphics);
                // Each set gets a fresh batch, and PointClamp samples the tiles without filtering.
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp);

                int firstGid = tileSetWrapper.FirstGid;
                int lastGid = firstGid + tileSetWrapper.TileSet.TileCount;

                for (int i = 0; i < tiles.Length; i++)
                {
                    uint tile = tiles[i];
                    // The top three bits carry the flip flags, and masking them leaves the global
                    // id. For example, 0x80000005 becomes id 5, with the horizontal flag passed on
                    // as the flags argument.
                    int tileId = (int) tile & 0x1FFFFFFF;
                    if (tileId < firstGid || tileId >= lastGid)
                        continue;

                    // Tiles run row by row, so index i sits in column i % width and row i / width,
                    // at local id tileId - firstGid.
                    bool hasNoAnimation = tileSetWrapper.TileSet.Render(spriteBatch, tileId - firstGid, i % width, i / width, tile & 0xe0000000);
                    if (!hasNoAnimation)
                        animatedTiles.Add(new AnimatedTile(i, tile & 0xe0000000));
                }

                spriteBatch.End();
            }

            return animatedTiles;
        }
        
        public List<AnimatedTile> Render(GraphicsDevice graphics, TileEffectEnum tileEffect, uint[] tiles, int width, int height)
        {
            List<AnimatedTile> animatedTiles = new List<AnimatedTile>();
            foreach (var tileSetWrapper in TileSets)
            {
                // Sets without an image for this effect are skipped, which also keeps
                // TileSet.Render from looking up a missing key.
                if (!tileSetWrapper.TileSet.Images.ContainsKey(tileEffect))
                    continue;
                
                SpriteBatch spriteBatch = new SpriteBatch(graphics);
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp);

                int firstGid = tileSetWrapper.FirstGid;
                int lastGid = firstGid + tileSetWrapper.TileSet.TileCount;

                for (int i = 0; i < tiles.Length; i++)
                {
                    uint tile = tiles[i];
                    int tileId = (int) tile & 0x1FFFFFFF;
                    if (tileId < firstGid || tileId >= lastGid)
                        continue;

                    bool hasNoAnimation = tileSetWrapper.TileSet.Render(spriteBatch, tileEffect, tileId - firstGid, i % width, i / width, tile & 0xe0000000);
                    if (!hasNoAnimation)
                        animatedTiles.Add(new AnimatedTile(i, tile & 0xe0000000));
                }

                spriteBatch.End();
            }

            return animatedTiles;
        }

        public void DrawAnimated(SpriteBatch batch, List<AnimatedTile> animatedTiles, uint[] tiles, int width, int height, Vector2 offset)
        {
            foreach (var tileSetWrapper in TileSets)
            {
                int firstGid = tileSetWrapper.FirstGid;
                int lastGid = firstGid + tileSetWrapper.TileSet.TileCount;

                foreach (var animatedTile in animatedTiles)
                {
                    // The AnimatedTile holds an index, not an id, so tiles must be the same array
                    // given to Render; the id range then picks the owning set.
                    uint tile = tiles[animatedTile.Tile];
                    int tileId = (int) tile & 0x1FFFFFFF;
                    if (tileId < firstGid || tileId >= lastGid)
                        continue;

                    tileSetWrapper.TileSet.DrawAnimated(batch, tileId - firstGid, animatedTile.Tile % width,
                        animatedTile.Tile / width, offset);
                }
            }
        }
        
        public void DrawAnimated(CustomSpriteBatch batch, List<AnimatedTile> animatedTiles, uint[] tiles, int width, int height, Vector2 offset)
        {
            foreach (var tileSetWrapper in TileSets)
            {
                int firstGid = tileSetWrapper.FirstGid;
                int lastGid = firstGid + tileSetWrapper.TileSet.TileCount;

                foreach (var animatedTile in animatedTiles)
                {
                    uint tile = tiles[animatedTile.Tile];
                    int tileId = (int) tile & 0x1FFFFFFF;
                    if (tileId < firstGid || tileId >= lastGid)
                        continue;

                    // This overload passes the AnimatedTile on, so the tile set can reapply the
                    // rotation and flips it carries.
                    tileSetWrapper.TileSet.DrawAnimated(batch, tileId - firstGid, animatedTile.Tile % width,
                        animatedTile.Tile / width, animatedTile, offset);
                }
            }
        }

        /// <summary>
        /// Pairs a tileset with the global id of its first tile; a local id is the global id minus
        /// FirstGid.
        /// </summary>
        public class TileSetWrapper
        {
            public readonly TileSet TileSet;
            public readonly int FirstGid;

            public TileSetWrapper(TileSet tileSet, int firstgid)
            {
                TileSet = tileSet;
                FirstGid = firstgid;
            }
        }
    }
}

/*
 * Resolves asset paths to textures and sprite sheets, with a fallback chain and caching at each
 * layer. Lookups go through compiled content registered by Init, or through image files under
 * BackupContentPath, or end at a default texture passed in by the caller. Sprite sheets are built
 * from a base texture plus optional "_n" and "_m" companions. Each sheet created by path is
 * tracked through a weak reference so ReloadAllSpriteSheets can swap its textures in place.
 * Palette swaps recolour cached raw pixel data and store the result in ContentMap under a
 * composite key. Init must run before any load, because Load only returns assets that FindContent
 * registered.
 */
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DorleZa.Shared
{
    public static class Content
    {
        public const string DefaultNormalMapName = "media/rendering/basic_normal_map";
        public const string DefaultMetalMapName = "media/rendering/basic_metal_map";
        public const string DefaultUndefinedSpriteName = "media/faces/placeholder/sam32";
        public const string DefaultTextureName = "media/rendering/default_texture";
        public const string DefaultTextureName2 = "media/faces/placeholder/sam128";

        /// <summary>
        /// Set by Init and used as the lock object around every ContentManager load.
        /// </summary>
        public static ContentManager Manager = null;

        /// <summary>
        /// Keys are content paths registered by FindContent, with a null value until the first
        /// Load. Palette-swap results are also stored here, under keys built from the path, palette
        /// names and rows.
        /// </summary>
        public static readonly ConcurrentDictionary<string, object> ContentMap = new();

        /// <summary>
        /// Holds textures read from BackupContentPath, keyed by content path. A null value records
        /// a path that had no file, so later lookups skip the disk checks until the entry is
        /// removed or the map is cleared.
        /// </summary>
        public static readonly ConcurrentDictionary<string, object> DirectContentMap = new();

        /// <summary>
        /// Never cleared here, so reloads do not refresh palette source pixels.
        /// </summary>
        private static readonly ConcurrentDictionary<string, CachedRawImage> RawImageCache = new();
        /// <summary>
        /// Keyed by path alone, so a second request for the same path returns the first sheet
        /// whatever sprite size or offset it asks for. Weak references let unused sheets be
        /// collected.
        /// </summary>
        private static readonly ConcurrentDictionary<string, WeakReference<SpriteSheet>> AutoGenerateMetalAndNormalCache = new();

        public static Texture2D DefaultNormalMap = null;
        public static Texture2D DefaultMetalMap = null;
        public static Texture2D DefaultTexture = null;

        public static SpriteSheet UndefinedSprite = null;

        public static string BackupContentPath = null;
        public static GraphicsDevice BackupGraphicsDevice = null;

        /// <summary>
        /// When true, backup files are tried before compiled content instead of after it.
        /// </summary>
        public static bool PreferBackupContent = false;

        /// <summary>
        /// Shared buffer for building palette cache keys, reused and cleared on every call.
        /// </summary>
        private static readonly StringBuilder CacheStringBuilder = new(128);
        private static readonly Dictionary<uint, uint> Palettes = new();
        /// <summary>
        /// Only grows through Track; entries whose sheet has been collected are pruned at the end
        /// of ReloadAllSpriteSheets.
        /// </summary>
        private static readonly List<TrackedSpriteSheet> TrackedSpriteSheets = new();

        /// <summary>
        /// Remembers how a sheet was created so a reload can rebuild it the same way, by plain
        /// loading or by generating maps.
        /// </summary>
        private class TrackedSpriteSheet
        {
            public readonly WeakReference<SpriteSheet> Tracking;
            public readonly string Path;
            public readonly bool Generated;
            public readonly bool GreenNormals;
            /// <summary>
            /// Set during a reload pass so the entry can be removed after the loop, since the list
            /// cannot change while it is being enumerated.
            /// </summary>
            public bool Dead;

            public TrackedSpriteSheet(SpriteSheet spriteSheet, string path, bool generated, bool greenNormals)
            {
                Tracking = new WeakReference<SpriteSheet>(spriteSheet);
                Path = path;
                Generated = generated;
                GreenNormals = greenNormals;
            }

            public override string ToString() => Path;
        }

        public static void Init(ContentManager manager)
        {
            Manager = manager;
            // Registration must come first: Load returns null for any path not already in
            // ContentMap.
            FindContent(Manager.RootDirectory, "");

            // DefaultTexture comes from DefaultTextureName2, not DefaultTextureName. Many
            // fallbacks compare against this instance by reference to detect a missing texture.
            DefaultTexture = Load<Texture2D>(DefaultTextureName2);
            DefaultNormalMap = Load<Texture2D>(DefaultNormalMapName);
            DefaultMetalMap = Load<Texture2D>(DefaultMetalMapName);

            // Built after the defaults, because SpriteSheet falls back to them for missing maps.
            UndefinedSprite = SpriteSheet(DefaultUndefinedSpriteName, 32, 32, Vector2.Zero);
        }

        /// <summary>
        /// Walks the content directory recursively and registers each .xnb file by its relative
        /// path with "/" separators and no extension. For example,
        /// Root/media/rendering/basic_metal_map.xnb becomes "media/rendering/basic_metal_map".
        /// </summary>
        private static void FindContent(string path, string relativePath)
        {
            DirectoryInfo directory = new(path);

            foreach (FileInfo file in directory.EnumerateFiles("*.xnb", SearchOption.TopDirectoryOnly))
            {
                ContentMap[relativePath + Path.GetFileNameWithoutExtension(file.Name)] = null;
            }

            foreach (DirectoryInfo childDirectories in directory.EnumerateDirectories())
            {
                FindContent(childDirectories.FullName, relativePath + childDirectories.Name + "/");
            }
        }

        public static SpriteSheet SpriteSheet(string path, int spriteWidth, int spriteHeight, float xOffset, float yOffset)
        {
            return SpriteSheet(path, spriteWidth, spriteHeight, new Vector2(xOffset, yOffset));
        }

        /// <summary>
        /// Missing textures fall back to the defaults, so this always returns a sheet. It is
        /// tracked so ReloadAllSpriteSheets can refresh it.
        /// </summary>
        public static SpriteSheet SpriteSheet(string path, int spriteWidth, int spriteHeight, Vector2 offset = default)
        {
            Texture2D texture = Texture(path);
            Texture2D normals = NormalMap(path);
            Texture2D metal = MetalMap(path);

            SpriteSheet spriteSheet = new(texture, normals, metal, spriteWidth, spriteHeight, offset);
            Track(spriteSheet, path);

            return spriteSheet;
        }

        /// <summary>
        /// Returns the sheet cached for this path while it is still alive. Otherwise it builds a
        /// sheet on the default textures, then loads the real texture and generates any missing
        /// normal or metal map into it.
        /// </summary>
        public static SpriteSheet AutoMetalAndNormal(string path, int spriteWidth, int spriteHeight,
            Vector2 offset = default, bool greenNormal = true)
        {
            if (AutoGenerateMetalAndNormalCache.TryGetValue(path, out WeakReference<SpriteSheet> weakSprite))
            {
                if (weakSprite.TryGetTarget(out SpriteSheet spriteSheet))
                {
                    return spriteSheet;
                }
            }

            // Starts on the default textures so the sheet is valid even if nothing is found for
            // the path.
            SpriteSheet sprite = new(DefaultTexture, DefaultNormalMap, DefaultMetalMap, spriteWidth, spriteHeight, offset);
            LoadSpriteSheetAndGenerate(path, sprite, greenNormal);
            Track(sprite, path, true, greenNormal);
            AutoGenerateMetalAndNormalCache[path] = new WeakReference<SpriteSheet>(sprite);

            return sprite;
        }

        public static SpriteSheet SpriteSheet(string path)
        {
            Texture2D texture = Texture(path);
            Texture2D normals = NormalMap(path);
            Texture2D metal = MetalMap(path);

            SpriteSheet spriteSheet = new(texture, normals, metal);
            Track(spriteSheet, path);

            return spriteSheet;
        }

        /// <summary>
        /// Like AutoMetalAndNormal but uncached, and generated normals get alpha 0.
        /// </summary>
        public static SpriteSheet SpriteSheetGenerated(string path)
        {
            SpriteSheet spriteSheet = new(DefaultTexture, DefaultNormalMap, DefaultMetalMap);
            LoadSpriteSheetAndGenerate(path, spriteSheet, false);
            Track(spriteSheet, path, true);

            return spriteSheet;
        }

        /// <summary>
        /// Fills an existing sheet in place. Any normal or metal map that resolves to its default
        /// is replaced by a generated texture the size of the base texture.
        /// </summary>
        private static void LoadSpriteSheetAndGenerate(string path, SpriteSheet spriteSheet, bool greenNormal)
        {
            Texture2D texture = Texture(path);
            Texture2D normals = NormalMap(path);
            Texture2D metal = MetalMap(path);

            // The base texture was not found, so the sheet keeps the placeholder as one frame and
            // no maps are generated.
            if (texture == DefaultTexture)
            {
                spriteSheet.SetSingleFrame(texture, normals, metal);
            }
            else
            {
                Color[] colors = null;

                // For example, a 64x32 texture gives 2048 pixels. The pixel array is read at most
                // once and shared by both generators.
                int pixelCount = texture.Width * texture.Height;
                if (normals == DefaultNormalMap)
                {
                    colors = new Color[pixelCount];
                    texture.GetData(colors);

                    Color[] normalData = new Color[pixelCount];
                    // Pixels with alpha 125 or below stay as default Color (all zero). Every other
                    // pixel gets this colour.
                    Color normalColor = new(0.5f, 1, 0.5f, 1);
                    if (!greenNormal)
                    {
                        // When greenNormal is false, the generated normal colour keeps its RGB but
                        // has alpha 0.
                        normalColor.A = 0;
                    }

                    for (int i = 0; i < pixelCount; i++)
                    {
                        if (colors[i].A <= 125)
                        {
                            continue;
                        }

                        normalData[i] = normalColor;
                    }

                    normals = new Texture2D(texture.GraphicsDevice, texture.Width, texture.Height);
                    normals.SetData(normalData);
                }

                // Reads the pixels here only if the normal branch did not already read them.
                if (metal == DefaultMetalMap)
                {
                    if (colors == null)
                    {
                        colors = new Color[pixelCount];
                        texture.GetData(colors);
                    }

                    Color[] metalData = new Color[pixelCount];
                    Color metalColor = new(0x8, 0xEC, 0, 0xFF);
                    for (int i = 0; i < pixelCount; i++)
                    {
                        if (colors[i].A <= 125)
                        {
                            continue;
                        }

                        metalData[i] = metalColor;
                    }

                    metal = new Texture2D(texture.GraphicsDevice, texture.Width, texture.Height);
                    metal.SetData(metalData);
                }

                spriteSheet.Texture = texture;
                spriteSheet.NormalMap = normals;
                spriteSheet.MetalMap = metal;
                // Needed after the textures change, so the row layout matches the new texture
                // size.
                spriteSheet.CalculateRowCount();
            }
        }

        public static SpriteSheet SpriteSheet(Texture2D texture)
        {
            return new(texture, DefaultNormalMap, DefaultMetalMap);
        }

        public static SpriteSheet SpriteSheet(Texture2D texture, Texture2D normals, Texture2D metal)
        {
            return new(texture, normals, metal);
        }

        public static SpriteSheet SpriteSheet(Texture2D texture, int spriteWidth, int spriteHeight, Vector2 offset = default)
        {
            // A null texture is replaced by the default, so the constructor always gets a texture.
            texture ??= DefaultTexture;

            return new(texture, DefaultNormalMap, DefaultMetalMap, spriteWidth, spriteHeight, offset);
        }

        /// <summary>
        /// Returns default for paths never registered. The first request loads through the
        /// ContentManager under a lock, and the result is cached so later calls return the same
        /// instance.
        /// </summary>
        public static T Load<T>(string path) where T : class
        {
            if (!ContentMap.TryGetValue(path, out object value))
            {
                return default;
            }

            if (value == null)
            {
                lock (Manager)
                {
                    value = Manager.Load<T>(path);
                }
                ContentMap[path] = value;
            }

            return (T)value;
        }

        /// <summary>
        /// notInContent is true when the path was not registered in ContentMap. The texture still
        /// goes through the normal fallback chain.
        /// </summary>
        public static Texture2D LoadTextureSpecial(string path, out bool notInContent)
        {
            notInContent = !ContentMap.ContainsKey(path);

            return LoadTexture(path, DefaultTexture);
        }

        /// <summary>
        /// Tries compiled content and backup files in the order set by PreferBackupContent, then
        /// returns backup (the caller's default) if neither has the texture.
        /// </summary>
        public static Texture2D LoadTexture(string path, Texture2D backup)
        {
            if (PreferBackupContent)
            {
                return TryLoadBackUpTexture(path) ?? Load<Texture2D>(path) ?? backup;
            }
            return Load<Texture2D>(path) ?? TryLoadBackUpTexture(path) ?? backup;
        }

        /// <summary>
        /// Returns null when no backup folder is set. It checks .png, then .gif, then .jpeg under
        /// BackupContentPath, and caches both hits and misses in DirectContentMap.
        /// </summary>
        public static Texture2D TryLoadBackUpTexture(string path)
        {
            if (BackupContentPath == null)
            {
                return null;
            }

            // A cached null means an earlier miss, and it returns null without touching the disk.
            if (DirectContentMap.TryGetValue(path, out object backup))
            {
                return backup as Texture2D;
            }

            string imagePath = Path.Combine(BackupContentPath, path + ".png");
            if (File.Exists(imagePath))
            {
                return TextureFromFile(imagePath, path);
            }

            imagePath = Path.Combine(BackupContentPath, path + ".gif");
            if (File.Exists(imagePath))
            {
                return TextureFromFile(imagePath, path);
            }

            imagePath = Path.Combine(BackupContentPath, path + ".jpeg");
            if (File.Exists(imagePath))
            {
                return TextureFromFile(imagePath, path);
            }

            DirectContentMap[path] = null;

            if (path.EndsWith("_n") || path.EndsWith("_m"))
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// Uses BackupGraphicsDevice, so that must be set before backup files are loaded. The
        /// texture's Name is set to the content path, which ReloadSpriteSheet later reads back.
        /// </summary>
        public static Texture2D TextureFromFile(string filePath, string path)
        {
            Texture2D texture = Texture2D.FromFile(BackupGraphicsDevice, filePath);
            texture.Name = path;
            DirectContentMap[path] = texture;

            return texture;
        }

        public static Texture2D Texture(string path)
        {
            return LoadTexture(path, DefaultTexture);
        }

        /// <summary>
        /// Companion maps use the base path with "_n" (normal) or "_m" (metal) appended.
        /// </summary>
        public static Texture2D NormalMap(string path)
        {
            return LoadTexture(path + "_n", DefaultNormalMap);
        }

        public static Texture2D MetalMap(string path)
        {
            return LoadTexture(path + "_m", DefaultMetalMap);
        }


        /// <summary>
        /// Dropping the DirectContentMap entry forces the backup file to be read again. ContentMap
        /// entries are left alone, so compiled content that was already loaded comes back
        /// unchanged.
        /// </summary>
        public static Texture2D ReloadTexture(string path)
        {
            DirectContentMap.Remove(path, out _);

            return LoadTexture(path, DefaultTexture);
        }

        public static Texture2D ReloadNormalMap(string path)
        {
            path += "_n";

            DirectContentMap.Remove(path, out _);

            return LoadTexture(path, DefaultNormalMap);
        }

        public static Texture2D ReloadMetalMap(string path)
        {
            path += "_m";

            DirectContentMap.Remove(path, out _);

            return LoadTexture(path, DefaultMetalMap);
        }

        /// <summary>
        /// Pixels are stored row-major as packed uints. The height is Colors.Length / Width.
        /// </summary>
        public struct CachedRawImage
        {
            public uint[] Colors;
            public int Width;
        }

        /// <summary>
        /// Recolours the image at path using a palette image. Each pixel is looked up in the
        /// palette's top row, and the colour in the same column of row paletteRow replaces it.
        /// </summary>
        public static Texture2D GetTextureWithPaletteSwap(GraphicsDevice graphicsDevice, string path,
            string palettePath, int paletteRow, bool allowNonPaletteColors = true)
        {
            // Results are cached in ContentMap under this key, so a repeated request returns the
            // same texture.
            string name = $"{path}:{palettePath}:{paletteRow}";
            if (ContentMap.TryGetValue(name, out object obj) && obj is Texture2D cached)
            {
                return cached;
            }

            CachedRawImage image = GetRawImageCached(path);
            CachedRawImage imagePalette = GetRawImageCached(palettePath);
            Color[] colors = ArrayPool<Color>.Shared.Rent(image.Colors.Length);
            // For example, a palette 4 pixels wide with paletteRow 2 starts at index 8. A match in
            // column 1 then takes Colors[9].
            int imagePaletteStart = paletteRow * imagePalette.Width;
            for (int i = 0; i < image.Colors.Length; i++)
            {
                uint color = image.Colors[i];
                Color newColor = default;
                bool found = false;
                // A linear scan that takes the first matching column.
                for (int j = 0; j < imagePalette.Width; j++)
                {
                    uint palletteColor = imagePalette.Colors[j];
                    if (palletteColor != color)
                    {
                        continue;
                    }

                    newColor = new Color(imagePalette.Colors[j + imagePaletteStart]);
                    found = true;
                    break;
                }

                // Unmatched pixels keep their colour when allowNonPaletteColors is true, or become
                // transparent otherwise.
                if (!found)
                {
                    if (allowNonPaletteColors)
                    {
                        newColor = new Color(color);
                    }
                    else
                    {
                        newColor = Color.Transparent;
                    }
                }

                colors[i] = newColor;
            }

            // The rented array can be longer than requested, so only image.Colors.Length entries
            // are uploaded.
            Texture2D finalImage = new(graphicsDevice, image.Width, image.Colors.Length / image.Width);
            finalImage.SetData(colors, 0, image.Colors.Length);
            ArrayPool<Color>.Shared.Return(colors);

            ContentMap[name] = finalImage;

            return finalImage;
        }

        /// <summary>
        /// Applies several palettes at once. Each entry names a palette, which palettePaths
        /// resolves to an image, and a row within it. For one source colour, mappings from later
        /// palettes overwrite earlier ones.
        /// </summary>
        public static Texture2D GetTextureWithPaletteSwap(GraphicsDevice graphicsDevice, string path,
            (string, int)[] palettes, Dictionary<string, string> palettePaths, bool allowNonPaletteColors = true)
        {
            // With no palettes it returns the plain texture, which is not stored under a palette
            // key.
            if (palettes.Length == 0)
            {
                return Texture(path);
            }

            // For example, path "a" with palettes ("skin",1) and ("hair",0) gives the key
            // "a:skin:1:hair:0".
            CacheStringBuilder.Clear();

            CacheStringBuilder.Append(path);
            foreach ((string paletteName, int paletteRow) in palettes)
            {
                CacheStringBuilder.Append(":");
                CacheStringBuilder.Append(paletteName);
                CacheStringBuilder.Append(":");
                CacheStringBuilder.Append(paletteRow);
            }

            string name = CacheStringBuilder.ToString();

            if (ContentMap.TryGetValue(name, out object obj) && obj is Texture2D cached)
            {
                return cached;
            }

            CachedRawImage image = GetRawImageCached(path);
            // A shared map from source colour to replacement, rebuilt from scratch on every
            // uncached call.
            Palettes.Clear();
            foreach ((string paletteName, int paletteRow) in palettes)
            {
                // Palette names with no path are skipped, but they still take part in the cache
                // key.
                if (!palettePaths.TryGetValue(paletteName, out string palettePath))
                {
                    continue;
                }

                CachedRawImage imagePalette = GetRawImageCached(palettePath);
                // For example, a palette 4 wide and 3 rows tall (12 colours) with row 3 gives 12,
                // which is more than 8, so it falls back to 0.
                int imagePaletteStart = imagePalette.Width * paletteRow;

                if (imagePaletteStart > imagePalette.Colors.Length - imagePalette.Width)
                {
                    imagePaletteStart = 0; // fallback to top row
                }

                for (int j = 0; j < imagePalette.Width; j++)
                {
                    Palettes[imagePalette.Colors[j]] = imagePalette.Colors[imagePaletteStart + j];
                }
            }

            int pixelCount = image.Colors.Length;
            // The rented buffer may be larger than pixelCount. Only the first pixelCount values
            // are uploaded, and the buffer is returned afterwards.
            uint[] colors = ArrayPool<uint>.Shared.Rent(pixelCount);
            for (int i = 0; i < pixelCount; i++)
            {
                uint color = image.Colors[i];
                if ((color & 0xFF) == 0)
                {
                    colors[i] = 0;
                }

                if (Palettes.TryGetValue(color, out uint newColor))
                {
                    colors[i] = newColor;
                }
                else
                {
                    if (allowNonPaletteColors)
                    {
                        colors[i] = color;
                    }
                    else
                    {
                        colors[i] = 0;
                    }
                }
            }

            Texture2D finalImage = new(graphicsDevice, image.Width, pixelCount / image.Width)
            {
                Name = name
            };
            finalImage.SetData(colors, 0, pixelCount);
            ArrayPool<uint>.Shared.Return(colors);

            ContentMap[name] = finalImage;

            return finalImage;
        }

        /// <summary>
        /// Reads a texture's pixels once and keeps them in RawImageCache. It throws when the path
        /// resolves to the default texture, which is treated as not found.
        /// </summary>
        public static CachedRawImage GetRawImageCached(string path)
        {
            if (!RawImageCache.TryGetValue(path, out var image))
            {
                Texture2D texture = Texture(path);
                if (texture == DefaultTexture)
                {
                    ExceptionHelper.ThrowInvalidOperationException("Could not find palette with path " + path);
                }

                image = new CachedRawImage
                {
                    Colors = new uint[texture.Width * texture.Height],
                    Width = texture.Width
                };

                texture.GetData(image.Colors);

                RawImageCache[path] = image;
            }

            return image;
        }

        /// <summary>
        /// Holds only a weak reference, so tracking does not keep a sheet alive.
        /// </summary>
        private static void Track(SpriteSheet spriteSheet, string path, bool generated = false, bool greenNormals = false)
        {
            TrackedSpriteSheets.Add(new TrackedSpriteSheet(spriteSheet, path, generated, greenNormals));
        }

        /// <summary>
        /// Refreshes every live tracked sheet in place. Clearing DirectContentMap first makes
        /// backup files be read again and lets earlier misses be retried.
        /// </summary>
        public static void ReloadAllSpriteSheets()
        {
            DirectContentMap.Clear();
            foreach (TrackedSpriteSheet tracked in TrackedSpriteSheets)
            {
                // A collected sheet is marked for removal, and its auto-generation cache entry is
                // dropped too.
                if (!tracked.Tracking.TryGetTarget(out SpriteSheet sheet))
                {
                    tracked.Dead = true;

                    if (tracked.Generated)
                    {
                        AutoGenerateMetalAndNormalCache.TryRemove(tracked.Path, out _);
                    }

                    continue;
                }

                string path = tracked.Path;
                // Generated sheets are rebuilt through the same generation path, using the
                // greenNormal value they were created with.
                if (tracked.Generated)
                {
                    LoadSpriteSheetAndGenerate(path, sheet, tracked.GreenNormals);
                    continue;
                }

                Texture2D texture = Texture(path);
                Texture2D normals = NormalMap(path);
                Texture2D metal = MetalMap(path);
                // If the texture now resolves to the placeholder, the sheet keeps its current
                // textures, unless its own path is the default texture's name.
                if (texture == DefaultTexture && path != DefaultTexture.Name)
                {
                    continue; // skip it
                }

                sheet.Texture = texture;
                sheet.NormalMap = normals;
                sheet.MetalMap = metal;

                sheet.CalculateRowCount();
            }

            TrackedSpriteSheets.RemoveAll(tracked => tracked.Dead);
        }

        /// <summary>
        /// Force-reloads one sheet from backup files, using its current texture's Name as the
        /// content path. The sheet is left unchanged if the texture now resolves to the
        /// placeholder.
        /// </summary>
        public static void ReloadSpriteSheet(SpriteSheet spriteSheet)
        {
            string path = spriteSheet.Texture.Name;

            Texture2D texture = ReloadTexture(path);
            Texture2D normals = ReloadNormalMap(path);
            Texture2D metal = ReloadMetalMap(path);
            if (texture == DefaultTexture && path != DefaultTexture.Name)
            {
                return; // skip it
            }

            spriteSheet.Texture = texture;
            spriteSheet.NormalMap = normals;
            spriteSheet.MetalMap = metal;

            spriteSheet.CalculateRowCount();
        }
    }
}

/*
 * Builds one row of the joinable-friends list: the friend's medium Steam avatar copied into a
 * texture, followed by the friend's display name. When the friend's game cannot be joined, the row
 * is disabled and the avatar's colours are dimmed before upload. The texture is kept in a field so
 * the finalizer can release it.
 */
using Calratec.CandideUI.Components;
using static DorleZa.Shared.Content;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Steamworks;

namespace Calratec.MainMenu.Ui.Components
{
    public sealed class SteamFriendGameListItem : WorldCharacterToggleButtonBase
    {
        private Texture2D? _texture;

        public SteamFriendGameListItem(CSteamID steamId, bool canJoin)
        {
            Enabled = canJoin;
            var friendName = SteamFriends.GetFriendPersonaName(steamId);

            var avatarHandle = SteamFriends.GetMediumFriendAvatar(steamId);
            // A zero handle means the friend has no avatar, so the row shows only the name.
            if (avatarHandle != 0)
            {
                if (SteamUtils.GetImageSize(avatarHandle, out var width, out var height))
                {
                    // Pixel counts at or above this bound are skipped. Below it, width × height ×
                    // 4 bytes fits in an int; for example, a 64×64 avatar needs 16384 bytes.
                    if (width * height < 536870911u)
                    {
                        var imageSize = (int)(width * height) * 4;
                        var imageBuffer = new byte[imageSize];
                        if (SteamUtils.GetImageRGBA(avatarHandle, imageBuffer, imageSize))
                        {
                            _texture = new Texture2D(Globals.GraphicsDevice, (int)width, (int)height);
                            if (!canJoin)
                            {
                                // Steps one RGBA pixel at a time and rewrites red, green and blue,
                                // leaving alpha as it is. 255 becomes (204 + 80) × 0.5 = 142 and 0
                                // becomes 40, so every channel lands in 40–142, which gives a
                                // darker, flatter image.
                                for (var j = 0; j < imageBuffer.Length; j += 4)
                                {
                                    imageBuffer[j] = (byte)((imageBuffer[j] * 0.8f + 80) * 0.5f);
                                    imageBuffer[j + 1] = (byte)((imageBuffer[j + 1] * 0.8f + 80) * 0.5f);
                                    imageBuffer[j + 2] = (byte)((imageBuffer[j + 2] * 0.8f + 80) * 0.5f);
                                }
                            }
                            _texture.SetData(imageBuffer);

                            // The layout size is half the source size and Scale is 0.5, so the
                            // avatar draws at half its pixel dimensions.
                            StackPanel0.AddChild(new CandideImage
                            {
                                SpriteSheet = new SpriteSheet(_texture, Content.DefaultNormalMap, Content.DefaultMetalMap),
                                Width = (int)width / 2,
                                Height = (int)height / 2,
                                Scale = new Vector2(0.5f),
                            });
                        }
                    }
                }
            }

            StackPanel1.AddChild(new CandideTextLabel
            {
                Text = friendName,
                Margin = new CandideUI.CandideThickness(0, 7, 0, 0),
                Enabled = canJoin,
            });
        }

        /// <summary>
        /// The texture belongs to this row and is disposed when the row is finalized.
        /// </summary>
        ~SteamFriendGameListItem()
        {
            _texture?.Dispose();
            _texture = null;
        }
    }
}

/*
 * Loads this asset type as the single string stored in the content stream and returns it
 * unchanged.
 */
using Microsoft.Xna.Framework.Content;

namespace DorleZa.Shared.Readers;

public class AnimReader : ContentTypeReader<string>
{
    protected override string Read(ContentReader input, string existingInstance)
    {
        return input.ReadString();
    }
}

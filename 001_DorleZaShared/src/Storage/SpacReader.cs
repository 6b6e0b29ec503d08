/*
 * Deserializes SpacData with a CandideDeserializer built from the graphics device and the content
 * manager. The path overload opens the file, hands it to the stream overload, and closes it
 * afterwards.
 */
using System.IO;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.Serialization;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DorleZa.Shared.Storage;

public static class SpacReader
{
	public static SpacData? ReadSpacFromFile(string path,
		GraphicsDevice graphics, ContentManager content, CandideReflection reflection)
	{
		using var stream = File.OpenRead(path);
		return ReadSpacFromFile(stream, graphics, content, reflection);
	}

	public static SpacData? ReadSpacFromFile(Stream stream,
		GraphicsDevice graphics, ContentManager content, CandideReflection reflection)
	{
		var deserializer = new CandideDeserializer(graphics, content);
		
		// The stream is left open for its caller.
		var data = deserializer.Deserialize<SpacData>(reflection, stream);
		
		return data;
	}
}

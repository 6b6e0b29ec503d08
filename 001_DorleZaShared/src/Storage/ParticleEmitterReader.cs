/*
 * Deserializes a ParticleEmitterStorageModel with a CandideDeserializer built from the graphics
 * device and the content manager, reading either from a file path or from an open stream.
 */
using System.IO;
using DorleZa.Shared.Models.Particle;
using DorleZa.Shared.Serialization;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DorleZa.Shared.Storage;

public static class ParticleEmitterReader
{
	public static ParticleEmitterStorageModel? ReaderParticleEmitterFromFile(string path,
		GraphicsDevice graphics, ContentManager content, CandideReflection reflection)
	{
		var deserializer = new CandideDeserializer(graphics, content);
		
		// The file stream is closed once deserialization returns.
		using var stream = File.OpenRead(path);
		return deserializer.Deserialize<ParticleEmitterStorageModel>(reflection, stream);
	}

	public static ParticleEmitterStorageModel? ReaderParticleEmitterFromFile(Stream stream,
		GraphicsDevice graphics, ContentManager content, CandideReflection reflection)
	{
		// The caller keeps ownership of the stream; it is not disposed here.
		var deserializer = new CandideDeserializer(graphics, content);
		
		return deserializer.Deserialize<ParticleEmitterStorageModel>(reflection, stream);
	}
}

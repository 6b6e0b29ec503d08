/*
 * Serializes a particle emitter model into memory with CompactStrings off, then writes those bytes
 * to a file.
 */
using System.IO;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.Particle;
using DorleZa.Shared.Serialization;

namespace DorleZa.Shared.Storage;

public static class ParticleEmitterWriter
{
	public static void WriteParticleEmitterToFile(ParticleEmitterStorageModel model, string path, CandideReflection reflection)
	{
		using var stream = new MemoryStream(512);
		var serializer = new CandideSerializer();
		serializer.Properties.CompactStrings = false;
		
		using var root = serializer.Serialize(reflection, stream, model, true);
		// Empty output returns before the file is opened, so an existing file is left as it was.
		if (stream.Length <= 0)
			return;

		using var file = FileHelper.OpenWriteTruncate(path);
		
		stream.Position = 0;
		using var binaryWriter = new BinaryWriter(file);
		// TryGetBuffer yields only the written bytes, not the stream's whole capacity.
		stream.TryGetBuffer(out var buffer);
		binaryWriter.Write(buffer);
	}
}

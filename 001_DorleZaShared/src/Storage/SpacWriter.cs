/*
 * Serializes SpacData into memory with CompactStrings on and copies the bytes to a file, unless
 * nothing was written.
 */
using System.IO;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.Serialization;

namespace DorleZa.Shared.Storage;

public static class SpacWriter
{
	public static void WriteSpacToFile(SpacData model, string path, CandideReflection reflection)
	{
		using var stream = new MemoryStream(512);
		var serializer = new CandideSerializer();
		serializer.Properties.CompactStrings = true;
		
		using var root = serializer.Serialize(reflection, stream, model, true);
		if (stream.Length <= 0)
			return;

		using var file = FileHelper.OpenWriteTruncate(path);
		
		stream.Position = 0;
		using var binaryWriter = new BinaryWriter(file);
		// Only the written part of the buffer is copied.
		stream.TryGetBuffer(out var buffer);
		binaryWriter.Write(buffer);
	}
}

/*
 * Binds an ExtendedBinaryWriter to a stream with UTF-16 little-endian text encoding.
 */
using System.IO;
using System.Text;

namespace DorleZa.Shared.Storage;

public class MeshWriter : ExtendedBinaryWriter
{
	public MeshWriter(Stream output) : base(output, Encoding.Unicode)
	{
	}
}

/*
 * Writes a text index of spac files in the same layout as the particle emitter index. The header
 * line is "cdb" followed by the major and minor version as text. Each item then gets one line with
 * its Guid and its path relative to the database's directory, without the extension.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DorleZa.Shared.Helpers;

namespace DorleZa.Shared.Storage;

public static class SpacDatabaseWriter
{
	public static readonly int VersionMajor = 1;
	public static readonly int VersionMinor = 0;

	public static readonly char[] Start = { 'c', 'd', 'b' };
	
	public static void WriteToFile(string dbFilePath, IEnumerable<(Guid guid, string path)> itemsList)
	{
		var directory = Path.GetDirectoryName(dbFilePath);
		if(directory is null)
		{
			WarningHelper.Warning($"Failed to write database - could not find directory for path '{dbFilePath}'.");
			return;
		}
		
		using var file = FileHelper.OpenWriteTruncate(dbFilePath);
		using var writer = new StreamWriter(file);

		writer.Write(Start, 0, 3);
		writer.Write(VersionMajor);
		writer.Write(VersionMinor);
	
		writer.WriteLine();
		foreach(var (guid, itemPath) in itemsList)
		{
			try
			{
				// A path that cannot be made relative is reported with a warning and skipped, and
				// the remaining items are still written.
				var relative = Path.GetRelativePath(directory, itemPath);
				var splitExtension = Path.ChangeExtension(relative, null);
				writer.WriteLine("{0} {1}", guid, splitExtension);
			}
			catch(Exception ex)
			{
				WarningHelper.Warning($"Failed to write file path '{itemPath}' when writing database!");
			}
		}
	}
}

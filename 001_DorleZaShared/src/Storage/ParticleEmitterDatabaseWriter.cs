/*
 * Writes a text index of particle emitters. The header line holds the three Start characters
 * followed by the major and minor version as decimal text, which gives "cdb10". Each item then
 * gets one line with its Guid, a space, and its path relative to the database's directory without
 * the extension.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DorleZa.Shared.Helpers;

namespace DorleZa.Shared.Storage;

public static class ParticleEmitterDatabaseWriter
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
				// Example: for a database in content, the item content/fx/spark.pe is written as
				// fx/spark. An item that fails is warned about and skipped.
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

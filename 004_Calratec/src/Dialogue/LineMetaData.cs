/*
 * Wraps a dictionary from line ids to metadata tag arrays. GetMetadata returns the tags for an id,
 * or null when the id has no entry.
 */
using System.Collections.Generic;

namespace Calratec.Dialogue
{
    public class LineMetaData
    {
        private readonly Dictionary<string, string[]> _lineMetadata;

        internal LineMetaData(Dictionary<string, string[]> metaData)
        {
            _lineMetadata = metaData;
        }
        public string[] GetMetadata(string lineId)
        {
            if (_lineMetadata.TryGetValue(lineId, out var metadata))
            {
                return metadata;
            }

            return default;
        }
    }
}

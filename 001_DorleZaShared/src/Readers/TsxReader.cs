/*
 * Loads this asset type as an XmlDocument parsed from the single string in the content stream,
 * with no further processing.
 */
using DorleZa.Shared.Tiled;
using Microsoft.Xna.Framework.Content;
using System.Xml;

namespace DorleZa.Shared.Readers;

public class TsxReader : ContentTypeReader<XmlDocument>
{
    protected override XmlDocument Read(ContentReader input, XmlDocument existingInstance)
    {
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.LoadXml(input.ReadString());
        return xmlDocument;
    }
}

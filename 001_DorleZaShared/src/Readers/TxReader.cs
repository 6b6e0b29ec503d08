/*
 * Returns an XmlDocument parsed from the one string in the content stream; malformed XML makes
 * LoadXml throw an XmlException.
 */
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Xml;

namespace DorleZa.Shared.Readers;

public class TxReader : ContentTypeReader<XmlDocument>
{
    protected override XmlDocument Read(ContentReader input, XmlDocument existingInstance)
    {
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.LoadXml(input.ReadString());
        return xmlDocument;
    }
}

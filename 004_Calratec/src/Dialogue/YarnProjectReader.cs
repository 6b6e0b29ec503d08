using Microsoft.Xna.Framework.Content;

namespace Calratec.Dialogue;

/// <summary>
/// Reads a Yarn project from the content: its nodes, each a name and its lines (id and text), as
/// a program whose nodes run their lines in order.
/// </summary>
public class YarnProjectReader : ContentTypeReader<YarnProject>
{
    protected override YarnProject Read(ContentReader input, YarnProject existingInstance)
    {
        var program = new Yarn.Program();
        int nodeCount = input.ReadInt32();
        for (int i = 0; i < nodeCount; i++)
        {
            string name = input.ReadString();
            var lineIds = new string[input.ReadInt32()];
            for (int j = 0; j < lineIds.Length; j++)
            {
                lineIds[j] = input.ReadString();
                program.LineTexts[lineIds[j]] = input.ReadString();
            }

            program.AddNode(name, lineIds);
        }

        return new YarnProject(program);
    }
}

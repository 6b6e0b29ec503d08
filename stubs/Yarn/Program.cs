// Stand-in for the Yarn dialogue runtime, which no package registry serves: the program that a
// Dialogue runs (its nodes, each a run of lines) and the text and tags of its lines by line id, for
// the project's localization to serve. The game's content reader for its YarnProject makes one.
namespace Yarn;

public sealed class Program
{
    /// <summary>
    /// The ids of each node's lines, in order, by node name.
    /// </summary>
    internal readonly Dictionary<string, string[]> Nodes = new();

    /// <summary>
    /// The text of each line, by line id.
    /// </summary>
    public Dictionary<string, string> LineTexts { get; } = new();

    /// <summary>
    /// The tags of each line other than its #line: tag, without the '#'.
    /// </summary>
    public Dictionary<string, string[]> LineTags { get; } = new();

    /// <summary>
    /// A node that runs its lines one after the other and then ends.
    /// </summary>
    public void AddNode(string name, string[] lineIds)
    {
        Nodes[name] = lineIds;
    }
}

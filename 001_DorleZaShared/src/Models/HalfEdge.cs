/*
 * Half-edge record whose four links are indices, all -1 until connected.
 */
namespace DorleZa.Shared.Models
{
    public class HalfEdge
    {
        public int Next;
        public int Prev;
        public int Twin;
        public int Vertex;

        public HalfEdge(int a)
        {
            Next = -1;
            Prev = -1;
            Twin = -1;
            Vertex = -1;
        }
    }
}

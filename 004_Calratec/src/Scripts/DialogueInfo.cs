/*
 * Playback settings passed to every component; Speed is characters per second.
 */
namespace Calratec.Scripts
{
    public class DialogueInfo
    {
        public float Speed;
    }
}

/*
 * Reverb levels: None, Default and Indoor, with None as zero.
 */
namespace DorleZa.Shared.Models
{
    public enum WorldAudioReverbLevel
    {
        None,
        Default,
        Indoor
    }
}

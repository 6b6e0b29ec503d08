/*
 * Wraps a single float progress value in its own object.
 */
namespace ObteRa.Models;

public class ConstructionSiteProgress
{
    public float Progress;
}

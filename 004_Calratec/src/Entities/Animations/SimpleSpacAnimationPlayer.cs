/*
 * A spac animation player that adds no behaviour. It is built either from a spac or from a spac id
 * looked up in the database, and throws SpacException when the id is not found.
 */
using Calratec.Database;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.SpacSystem;

namespace Calratec.Entities.Animations;

public class SimpleSpacAnimationPlayer : AbstractSpacAnimationPlayer
{
    public SimpleSpacAnimationPlayer(Spac spac, string animationName, bool loopAnimation = false, bool play = true) : base(spac, animationName, loopAnimation, play)
    {
    }

    public SimpleSpacAnimationPlayer(string spacId, string animationName, bool loopAnimation = false, bool play = true) : base(SpacDataBase.GetSpacOrNull(spacId) ?? throw new SpacException("Can't find SPAC with ID " + spacId), animationName, loopAnimation, play)
    {
    }
}

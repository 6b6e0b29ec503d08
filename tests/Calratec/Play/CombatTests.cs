using Calratec.GameModels.Services;
using Microsoft.Xna.Framework;
using ObteRa.MessageModels.Spell;
using Tests.ObteRa;
using Tests.Shared;

namespace Tests.Calratec.Play;

[Collection(SharedDataCollection.Name)]
public class CombatTests
{
    [Fact]
    public void TheEndOfAPartOfTheLocalPlayersCastReachesTheOtherPlayer()
    {
        using var server = new TestServer();
        using var ann = new PlayClient(server, "Ann");
        using var bob = PlayClient.JoinOther(server);

        SpellService.SendRemoveCastSpell(7, 1, new Vector2(ann.Character.Position.X, ann.Character.Position.Y));

        var removed = bob.WaitForMessage<RemoveCastPlayerSpellMessage>("remove-spell-cast-player");
        Assert.Equal((ann.Login.PlayerId, (ushort)7, (short)1), (removed.PlayerId, removed.CastId, removed.Part));
    }
}

using Microsoft.Xna.Framework;
using ObteRa.Entities;
using ObteRa.MessageModels.Entities;
using ObteRa.MessageModels.Spell;
using Shared;
using Tests.ObteRa;
using Tests.Shared;

namespace Tests.Calratec.Play;

[Collection(SharedDataCollection.Name)]
public class CreatureSpellTests
{
    [Fact]
    public void ASnakeSpawnedNearAPlayerGoesForItAndBitesItThroughTheServer()
    {
        EntityTemplateTests.LoadDoodads();
        using var server = new TestServer(cheats: true);
        using var ann = new TestClient(server);
        var character = ann.LogIn();
        ann.Send("request-spawn-entity", new RequestSpawnEntityMessage { EntityBaseId = EntityIds.Snake, Position = character.Position + new Vector3(12, 0, 0), WorldId = character.WorldId });
        var snake = ann.WaitForMessage<ServerEntityModel>("spawn-entity", model => model.BaseId == EntityIds.Snake);

        var bite = ann.WaitForMessage<OnSpellCastMessage>("spells-on-spell-cast");
        Assert.Equal(("snake_bite:0", snake.Id, character.EntityId), (bite.CastSpellArgs.SpellId, bite.CastContext.CastingEntityId, bite.Target));
    }
}

using Calratec.Entities;
using Calratec.Entities.Controllers.Other.Cyclops;
using Tests.Shared;

namespace Tests.Calratec.World;

// The entity templates' tests read the doodads with the client's controllers set aside.
[Collection(SharedDataCollection.Name)]
public class ControllerLoaderTests
{
    [Fact]
    public void EveryClientControllerIsFoundByItsNameWithoutTheControllerSuffix()
    {
        ClientEntityControllerLoader.Initialize();

        Assert.Equal(typeof(CyclopsArenaController), ClientEntityControllerLoader.ControllerMap["cyclopsarena"]);
    }
}

using Calratec.Entities;
using Calratec.Entities.Controllers.Other.Cyclops;

namespace Tests.Calratec.World;

public class ControllerLoaderTests
{
    [Fact]
    public void EveryClientControllerIsFoundByItsNameWithoutTheControllerSuffix()
    {
        ClientEntityControllerLoader.Initialize();

        Assert.Equal(typeof(CyclopsArenaController), ClientEntityControllerLoader.ControllerMap["cyclopsarena"]);
    }
}

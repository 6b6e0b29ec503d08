using Calratec;
using Calratec.GameModels;
using Calratec.UISystems.Notification;
using ObteRa.EventBus;
using Tests.Shared;

namespace Tests.Calratec.UI;

// In the shared data collection so that it does not run beside the other tests that fill GameState.
[Collection(SharedDataCollection.Name)]
public class NotificationBadgeTests
{
    [Fact]
    public void AFavourRaisesItsBadgeUntilTheFavoursAreOpenedAndADayReportWithoutATownRaisesNone()
    {
        // The client's bus, as the engine subscribes it.
        var bus = new EventBusManager();
        bus.Subscribe(typeof(NotificationSystem).Assembly, ClientKeys.EventBusName);

        bus.SendEvent(ClientKeys.GainedFavour, 1);
        Assert.True(NotificationSystem.NotifyFavourPoint);
        bus.SendEvent(ClientKeys.OpenedFavours, null, true);
        Assert.False(NotificationSystem.NotifyFavourPoint);

        Assert.Empty(GameState.Towns);
        bus.SendEvent(ClientKeys.NewDayReport, 1);
        Assert.False(NotificationSystem.NotifyDayReport);
    }
}

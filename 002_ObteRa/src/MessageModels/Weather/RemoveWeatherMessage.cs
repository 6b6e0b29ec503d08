/*
 * Removes a weather instance by id; a flag asks for it to fade out.
 */
namespace ObteRa.MessageModels.Weather;

public class RemoveWeatherMessage
{
    public Guid WeatherId;
    public bool FadeOut;
}

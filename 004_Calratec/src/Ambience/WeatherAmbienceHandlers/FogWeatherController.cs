/*
 * Links a client weather instance to a FogInstance built over the shared fog base, with an area
 * 2.5 times the model size. Update ages the clouds and follows the model's position. BeforeRender
 * copies the weather strength into FogTransparency and queues a copy of the fog for the deferred
 * renderer.
 */
using Calratec.GameModels.Models.Weather;
using Calratec.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.Ambience.WeatherAmbienceHandlers;

public class FogWeatherController : IWeatherAmbienceController
{
	public FogInstance Instance;
	public void Initialize(ClientWeatherInstanceModel instance)
	{
		Instance = new FogInstance { Base = FogBase.Shared, Position = instance.Model.Position, Area = instance.Model.Size * 2.5f };
		Instance.Initialize();
    }

	public void Update(ClientWeatherInstanceModel instance, float dt)
	{
		Instance.Update(dt);
		Instance.Position = instance.Model.Position;
    }

	public void BeforeRender(ClientWeatherInstanceModel instance)
    {
		Instance.FogTransparency = instance.Strength;
		DeferredRenderer.ImmediateFogs.Add(Instance);
	}
}

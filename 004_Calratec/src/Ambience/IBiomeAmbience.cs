/*
 * Gives biome ambience implementations default no-op update and draw hooks, plus default lighting,
 * wind and wetness curves taken from StandardBiomeAmbienceHandler for a given hour. An implementer
 * only has to supply FadeHandler and can override any hook or curve it needs.
 */
using Calratec.Ambience.BiomeAmbienceHandlers;
using ObteRa.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Security.Cryptography;
using Calratec.GameModels.Models;

namespace Calratec.Ambience;

public interface IBiomeAmbience
{
	public void OnUpdate(float dt) { }
	public void DrawOverTiles(SpriteBatch cameraBatch, in Matrix cameraScaleMatrix) { }
	public void DrawOverScreen(SpriteBatch batch) { }
    public void DrawOverWorld(SpriteBatch batch) { }

	/// <summary>
	/// Each curve default passes the hour through to the matching static method on
	/// StandardBiomeAmbienceHandler.
	/// </summary>
	public Vector3 GetAmbientColor(float hour) => StandardBiomeAmbienceHandler.GetAmbientColor(hour);

	public (Vector3 Color, Vector3 SunDirection) GetSunColorAndDirection(float hour) => StandardBiomeAmbienceHandler.GetSunColorAndDirection(hour);

	public (Vector3 Color, Vector3 MoonDirection) GetMoonColorAndDirection(float hour) => StandardBiomeAmbienceHandler.GetMoonColorAndDirection(hour);
	
	public float GetTimeBasedLightCurve(float hour) => StandardBiomeAmbienceHandler.GetTimeBasedLightCurve(hour);
	
	public float GetWind(float hour) => StandardBiomeAmbienceHandler.GetWind(hour);
	public float GetWetness(float hour) => StandardBiomeAmbienceHandler.GetWetness(hour);

	public FadeHandler FadeHandler { get; }
}

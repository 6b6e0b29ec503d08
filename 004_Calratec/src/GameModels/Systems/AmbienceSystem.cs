/*
 * Runs the game's per-frame ambience. Each Update plays positional water and lava loops, weighs
 * which biomes the camera currently covers, advances the biome and weather handlers, and derives
 * wind, wetness and a combined light curve. ActiveBiomeAmbienceHandlers is the shared state. The
 * biome check sets each handler's fade strength, and the draw methods and the GetAmbienceMix-based
 * getters read those strengths. The world-change and reset calls clear this state and raise
 * _updateAmbienceImmediately so that the biome and weather checks run on the next Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calratec.Ambience;
using Calratec.Ambience.BiomeAmbienceHandlers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Systems.Weather;
using Calratec.Graphics;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
using Calratec.World;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using ObteRa.Data.DataModels;
using ObteRa.Database;
using ObteRa.Models.Worlds;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared;
using Shared.Analytics;
using Shared.Interfaces;
using MathF = System.MathF;
using OkColorHelper = DorleZa.Shared.Helpers.OkColorHelper;
using Math = System.Math;
using DirectionalLight = Calratec.Graphics.DirectionalLight;

namespace Calratec.GameModels.Systems
{
	public static class AmbienceSystem
	{
		/// <summary>
		/// Accumulates frame time. A biome check runs once it reaches BiomeCheckTickTime, and the
		/// tick is then subtracted so any remainder carries over.
		/// </summary>
		private static float _biomeCheckTimer = 0f;
		private static readonly float BiomeCheckTickTime = 0.033f;
		public static BiomeData CurrentBiome;
		/// <summary>
		/// Fade duration in seconds, passed to every FadeIn and FadeOut here.
		/// </summary>
		private static readonly float BiomeHandlerFadeTime = 2f;

		/// <summary>
		/// Rebuilt on each exterior biome check and cleared on interior entry and on full sync.
		/// UpdateBiomeHandlers removes entries whose fade has reached Inactive.
		/// </summary>
		private static readonly Dictionary<string, IBiomeAmbience> ActiveBiomeAmbienceHandlers = new();
		/// <summary>
		/// Several ids share one handler instance, for example plains and flat. The biome check
		/// sums their ratios into that one handler's strength. Ids missing here get no handler, so
		/// their share of the view falls to the standard fallback in GetAmbienceMix.
		/// </summary>
		public static readonly Dictionary<string, IBiomeAmbience> BiomeAmbienceHandlerMapping = new Dictionary<string, IBiomeAmbience>
		{
			{ "biome:plains", PlainsBiomeAmbienceHandler.Instance },
			{ "biome:plains_dry", DryPlainsBiomeAmbienceHandler.Instance },
			{ "biome:forest_light", ForestLightBiomeAmbienceHandler.Instance },
			{ "biome:desert", DesertBiomeAmbienceHandler.Instance },
			{ "biome:volcanic", VolcanicBiomeAmbienceHandler.Instance },
			{ "biome:volcanic_edge", VolcanicEdgeBiomeAmbienceHandler.Instance },
			{ "biome:volcanic_center", VolcanicCenterBiomeAmbienceHandler.Instance },
			{ "biome:forest", ForestBiomeAmbienceHandler.Instance },
			{ "biome:forest_deep", ForestBiomeAmbienceHandler.Instance },
			{ "biome:ghosttown", GhostTownBiomeAmbienceHandler.Instance },
			{ "biome:ghosttown_center", GhostTownBiomeAmbienceHandler.Instance },
			{ "biome:interior", InteriorAmbienceHandler.Instance },
			{ "biome:flat", PlainsBiomeAmbienceHandler.Instance }
		};

		
		/// <summary>
		/// Created on first use in UpdateWaterSound. StopAll and SyncFullGameState unload and null
		/// them, so they are rebuilt on the next call.
		/// </summary>
		private static AudioEvent _waterAudioEvent;
		private static AudioEvent _lavaAudioEvent;
		private static AudioEvent _lavaFlowAudioEvent;

		/// <summary>
		/// Forces the next Update to run the biome and weather checks regardless of the timer. It
		/// is cleared right after those checks, so it lasts one frame.
		/// </summary>
		private static bool _updateAmbienceImmediately = false;

		/// <summary>
		/// Only mirrors TimeSystem.IsNight; the branches in Update flip it on each day/night
		/// transition.
		/// </summary>
		private static bool _isNight;
		/// <summary>
		/// Cached in Update and returned by GetTimeBasedLightCurve outside Old mode.
		/// </summary>
		private static float _timeBasedLightCurve;
		public static void Update(GameTime gameTime)
		{
			// Do not play ambience when in creator mode
			if (Globals.CreatorMode) return;

			float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
			
			UpdateWaterSound(dt);
			// Runs before UpdateBiomeHandlers and the mixes below, so fade strengths set this
			// frame are used this frame.
			UpdateBiomeCheck(dt);
			
			WeatherSystem.UpdateWeather(dt);
			WeatherSystem.UpdateWeatherCheck(dt, _updateAmbienceImmediately);
			_updateAmbienceImmediately = false;
			
			// Analytics
			if (CurrentBiome != null)
				PlayerGameState.Analytics.Log($"biome:{AnalyticsHandler.GetBiomeKey(CurrentBiome.Id)}:time", gameTime.ElapsedGameTime.TotalHours, AnalyticsHandler.LogType.Sum);

			UpdateBiomeHandlers(dt);
			WeatherSystem.UpdateWeatherHandlers(dt);
			
			float hour = MathExtension.Mod(TimeSystem.Hour, 24);
			GameState.Wind = GetWind(hour);
			GameState.Wetness = GetWetness(hour);

			// Combines the biome and weather curves as 1 - (1-a)(1-b). For example, 0.5 and 0.2
			// give 1 - 0.5*0.8 = 0.6. For inputs in 0..1 the result is never below either input.
			_timeBasedLightCurve = 1f - ((1f - GetBiomeBasedTimeBasedLightCurve(hour)) * (1f - WeatherSystem.GetWeatherBasedTimeBasedLightCurve(hour)));

			if (TimeSystem.IsNight && !_isNight)
			{
				_isNight = true;
			}
			else if (!TimeSystem.IsNight && _isNight)
			{
				_isNight = false;
			}
		}

		/// <summary>
		/// Finds the nearest zone of each type to the camera centre and drives one looping event
		/// per type from that distance.
		/// </summary>
		public static void UpdateWaterSound(float dt)
		{
			// MaxValue stands for "no zone found". It exceeds maxDistance, so the matching event
			// is stopped.
			float closestWaterDistance = float.MaxValue;
			float closestLavaDistance = float.MaxValue;
			float closestLavaFlowDistance = float.MaxValue;
			Vector2 listenerPosition = Globals.Game.Camera.CurrentPositionCenter;
			
			void CheckZone(WaterZone zone)
			{
				float distanceToZone = zone.HitBox.Distance(listenerPosition.ToVector3Xy());

				if (zone.ZoneType == WaterZone.WaterZoneType.Water)
				{
					if (distanceToZone < closestWaterDistance)
						closestWaterDistance = distanceToZone;
				}
				else if (zone.ZoneType == WaterZone.WaterZoneType.LavaPit)
				{
					if (distanceToZone < closestLavaDistance)
						closestLavaDistance = distanceToZone;
				}
				else if (zone.ZoneType == WaterZone.WaterZoneType.LavaFlow)
				{
					if (distanceToZone < closestLavaFlowDistance)
						closestLavaFlowDistance = distanceToZone;
				}
			}

			// Volume falls from 1 at distance 0 to 0 at maxDistance along a QuadOut curve. Beyond
			// that range the event is stopped instead of playing silently.
			void UpdateAudioEvent(AudioEvent audioEvent, float distance, int maxDistance)
			{
				if (distance > maxDistance)
				{
					audioEvent.Stop(true);
					return;
				}

				// Play is started before SetVolume and Update, so a newly started event gets its
				// volume on the same frame.
				if (!audioEvent.Playing)
					audioEvent.Play();
				
				float strength = CandideMathHelper.From1To0Between(distance, 0, maxDistance).QuadOut() * 1f;
				audioEvent.SetVolume(strength);
				audioEvent.Update(dt);
			}

			
			// In any other world mode no zones are checked, all three distances stay MaxValue and
			// every event is stopped. An exterior world that is still null returns early and
			// leaves the events untouched.
			if (WorldHandler.Mode == WorldHandler.WorldMode.Interior)
			{
				foreach (WaterZone waterZone in InteriorWorldHandler.World.SharedWorld.Waters)
				{
					CheckZone(waterZone);
				}
			}
			else if (WorldHandler.Mode == WorldHandler.WorldMode.Exterior)
			{
				if (ExteriorWorldHandler.World == null) return;
				
				for (int i = 0; i < ExteriorWorldHandler.World.VisibleChunksCount; i++)
				{
					WorldChunk chunk = ExteriorWorldHandler.World.VisibleChunks[i];
					if (chunk.WaterZones == null) continue;
					foreach (WaterZone waterZone in chunk.WaterZones)
					{
						CheckZone(waterZone);
					}
				}
			}

			// Each event is created once, on the first call that gets past the zone scan.
			_waterAudioEvent ??= AudioEventFactory.CreateAudioEvent(new AudioEventArgs("event:/biomes/water/water_ripple", false, 1f, 1f));
			_lavaAudioEvent ??= AudioEventFactory.CreateAudioEvent(new AudioEventArgs("event:/biomes/volcanic/volcanic_lavapool_large", false, 1f, 1f));
			_lavaFlowAudioEvent ??= AudioEventFactory.CreateAudioEvent(new AudioEventArgs("event:/biomes/volcanic/volcanic_lavapool_small", false, 1f, 1f));
			
			// One range, in world units, shared by all three event types.
			int maxDistance = 128;
			UpdateAudioEvent(_waterAudioEvent, closestWaterDistance, maxDistance);
			UpdateAudioEvent(_lavaAudioEvent, closestLavaDistance, maxDistance);
			UpdateAudioEvent(_lavaFlowAudioEvent, closestLavaFlowDistance, maxDistance);
		}

		/// <summary>
		/// Instantly fades out the current biome handler, forgets CurrentBiome, then switches to
		/// the interior handler. OnPlayerEnteredInterior ends by setting _updateAmbienceImmediately
		/// back to false, so the true set here does not survive.
		/// </summary>
		public static void OnPlayerEnteredInteriorWorld()
		{
			FadeOutCurrentBiomeAmbience(true);
			CurrentBiome = null;
			_updateAmbienceImmediately = true;
			OnPlayerEnteredInterior();
		}

		/// <summary>
		/// Resets weather, night state and the positional audio. Unlike SyncFullGameState, it
		/// leaves ActiveBiomeAmbienceHandlers in place and does not force an immediate check.
		/// </summary>
		public static void StopAll()
		{
			WeatherSystem.Reset();
			_isNight = false;
			CurrentBiome = null;
			_waterAudioEvent?.Unload();
			_waterAudioEvent = null;
			_lavaAudioEvent?.Unload();
			_lavaAudioEvent = null;
			_lavaFlowAudioEvent?.Unload();
			_lavaFlowAudioEvent = null;
		}

		/// <summary>
		/// Does the same reset as StopAll, and also drops all biome handlers and forces the biome
		/// and weather checks on the next Update.
		/// </summary>
		public static void SyncFullGameState()
		{
			WeatherSystem.Reset();
			ActiveBiomeAmbienceHandlers.Clear();
			_updateAmbienceImmediately = true;
			CurrentBiome = null;
			_waterAudioEvent?.Unload();
			_waterAudioEvent = null;
			_lavaAudioEvent?.Unload();
			_lavaAudioEvent = null;
			_lavaFlowAudioEvent?.Unload();
			_lavaFlowAudioEvent = null;
		}

		/// <summary>
		/// Only the handler stored under the current biome's id is faded; other active handlers
		/// keep their strengths. With instant set, InstantFade follows the fade-out that FadeOut
		/// starts.
		/// </summary>
		private static void FadeOutCurrentBiomeAmbience(bool instant)
		{
			string id = CurrentBiome?.Id;
			IBiomeAmbience ambience;
			if (id != null && ActiveBiomeAmbienceHandlers.TryGetValue(id, out ambience))
			{
				ambience.FadeHandler.FadeOut(BiomeHandlerFadeTime);
				if (instant)
					ambience.FadeHandler.InstantFade();
			}
		}

		public static void OnPlayerEnteredOutsideWorld()
		{
			// The timer becomes 0.033 - 0.5 = -0.467, and the forced check on the next frame
			// subtracts another tick. At a 16 ms frame that leaves about -0.484, so regular checks
			// resume roughly half a second later.
			_biomeCheckTimer = BiomeCheckTickTime - 0.5f;
			_updateAmbienceImmediately = true;
		}
		
		/// <summary>
		/// An id the database doesn't know clears CurrentBiome and logs nothing. A known id is
		/// logged as discovered, becomes CurrentBiome and, unless it is the interior, turns SFX
		/// reverb off.
		/// </summary>
		public static void OnPlayerEnteredBiome(string id)
		{
			if (!BiomeDataBase.TryGetBiomeData(id, out BiomeData biomeData))
			{
				CurrentBiome = null;
				return;
			}

			ClientAnalyticsManager.ClearAnalyticEventPos();
			PlayerGameState.Analytics.Log($"biome:{AnalyticsHandler.GetBiomeKey(id)}:discovered", GameState.GetCharacterPlayTimeHours(), AnalyticsHandler.LogType.SumDistinct);
			
			CurrentBiome = biomeData;
			if (biomeData.Id != "biome:interior")
				SoundPlayer.SetSfxReverb(false);
		}
		
		public static void OnPlayerEnteredInterior()
		{
			// Clearing first means the lookup below always misses, so the interior handler comes
			// from BiomeAmbienceHandlerMapping. If the database lacks the interior biome, the
			// method returns with no handler active.
			ActiveBiomeAmbienceHandlers.Clear();
			OnPlayerEnteredBiome("biome:interior");
			BiomeData biome = CurrentBiome;
			if (biome == null) return;
			if (!ActiveBiomeAmbienceHandlers.TryGetValue(biome.Id, out IBiomeAmbience ambienceHandler))
			{
				if (BiomeAmbienceHandlerMapping.TryGetValue(biome.Id, out ambienceHandler))
				{
					// Reset to Inactive before the fade-in below, which InstantFade then applies
					// at once.
					ambienceHandler.FadeHandler.State = Ambience.FadeHandler.FadeState.Inactive;
					ActiveBiomeAmbienceHandlers.Add(biome.Id, ambienceHandler);
				}
			}

			if (ambienceHandler != null)
			{
				ambienceHandler.FadeHandler.FadeIn(BiomeHandlerFadeTime);
				ambienceHandler.FadeHandler.InstantFade();
			}
			_updateAmbienceImmediately = false;
		}

		public static void SetWeatherAmbienceOverride(string eventName, bool resetting = false)
		{
			
		}

		/// <summary>
		/// Reused between checks to avoid allocating. It first holds summed tile weights per biome
		/// id, then those weights turned into ratios of the total.
		/// </summary>
		private static readonly Dictionary<string, float> ReUseCheckDictionary = new();
		/// <summary>
		/// Weighs the biome ids under the camera's tile footprint, turns them into handler
		/// strengths, and changes CurrentBiome only when one biome clearly dominates.
		/// </summary>
		private static void UpdateBiomeCheck(float dt)
		{
			_biomeCheckTimer += dt;

			if (_biomeCheckTimer < BiomeCheckTickTime && !_updateAmbienceImmediately)
				return;

			_biomeCheckTimer -= BiomeCheckTickTime;

			string newBiomeId = null;
			
			if (GameState.CurrentWorld.Id == GameState.OutsideWorldId)
			{
				// check which biome the player is in, and if should change biome
				if (ExteriorWorldHandler.World == null) return;
				// The camera hitbox converted to tile units.
				RectangleF cameraBox = Globals.Game.Camera.HitBox * SharedGlobals.InverseTileSize;

				int left = Math.Clamp((int)cameraBox.X, 0, ExteriorWorldHandler.World.WorldSize.X);
				int top = Math.Clamp((int)cameraBox.Y, 0, ExteriorWorldHandler.World.WorldSize.Y);
				// Right and bottom get +1 so partly covered edge tiles are included. Both are
				// exclusive bounds, and all four are clamped to the world size.
				int right = Math.Clamp((int)(cameraBox.Right + 1), 0, ExteriorWorldHandler.World.WorldSize.X);
				int bottom = Math.Clamp((int)(cameraBox.Bottom + 1), 0, ExteriorWorldHandler.World.WorldSize.Y);

				// Edge tiles count only the fraction the camera covers. With X = 10.25 and Right =
				// 20.5, left = 10 with weight 0.75, and right = 21, so tile 20 has weight 21.5 -
				// 21 = 0.5.
				float leftPercent = 1 - (cameraBox.Left - left);
				float topPercent = 1 - (cameraBox.Top - top);
				float rightPercent = cameraBox.Right + 1 - right;
				float bottomPercent = cameraBox.Bottom + 1 - bottom;

				
				var checkDictionary = ReUseCheckDictionary;
				checkDictionary.Clear();
				
				float totalWeightSize = (right - left) * (bottom - top);
				// An empty clamped range ends the check here, leaving the handlers and
				// CurrentBiome as they were.
				if (totalWeightSize == 0) return;
				float totalWeight = 0;	

				for (int x = left; x < right; x++)
				{
					float weightX = 1;
					if (x == left)
						weightX *= leftPercent;
					if (x == right - 1)
						weightX *= rightPercent;
					for (int y = top; y < bottom; y++)
					{
						float weightY = weightX;
						if (y == top)
							weightY *= topPercent;
						if (y == bottom - 1)
							weightY *= bottomPercent;
						
						totalWeight += weightY;
						// Tiles with no biome id count as plains.
						var biomeId = GameState.BiomeIds[x, y] ?? "biome:plains";
						if (!checkDictionary.TryGetValue(biomeId, out float val))
							checkDictionary[biomeId] = weightY;
						else
							checkDictionary[biomeId] = val + weightY;
					}
				}
				
				// Ratios are divided by the summed weights rather than the tile count, so they add
				// up to 1.
				totalWeightSize = totalWeight;

				ActiveBiomeAmbienceHandlers.Clear();
				foreach ((string key, float ratio) in checkDictionary)
				{
					float newRatio = ratio / totalWeightSize;
					checkDictionary[key] = newRatio;
					
					if (BiomeAmbienceHandlerMapping.TryGetValue(key, out IBiomeAmbience ambience))
					{
						bool added = false;
						
						// If the mapped instance is already active under another id, the ratio is
						// added to its strength instead of adding it twice. For example, forest
						// 0.3 plus forest_deep 0.4 gives the forest handler a strength of 0.7.
						foreach (IBiomeAmbience biomeAmbienceHandler in ActiveBiomeAmbienceHandlers.Values)
						{
							if (ambience == biomeAmbienceHandler)
							{
								ambience.FadeHandler.SetStrength(newRatio + ambience.FadeHandler.Strength);
								added = true;
								break;
							}
						}

						if (!added)
						{
							ActiveBiomeAmbienceHandlers.Add(key, ambience);
							ambience.FadeHandler.SetStrength(newRatio);
						}
					}
				}

				float maxRatio = 0;
				string newPrimaryBiomeId = null;
				// Picks the id with the highest ratio; on a tie, the first one reached is kept.
				foreach (var kv in checkDictionary)
				{
					var (id, ratio) = kv;
					if (ratio > maxRatio)
					{
						maxRatio = ratio;
						newPrimaryBiomeId = id;
					}
				}
				
				float currentBiomeRatio = 0;
				string currentBiomeId = CurrentBiome?.Id;
				if (currentBiomeId != null)
					checkDictionary.TryGetValue(currentBiomeId, out currentBiomeRatio);


				// Switches only when the top ratio is over 2.5 times the current biome's ratio, or
				// over 0.66. With the current biome at 0.3, a top ratio of 0.5 keeps it (0.5 <
				// 0.75), while 0.7 switches. A current biome that is out of view has ratio 0, so
				// any positive top ratio wins.
				if (maxRatio > currentBiomeRatio * 2.5f || maxRatio > 0.66f)
				{
					newBiomeId = newPrimaryBiomeId;
				}

				if (newBiomeId == null)
				{
					newBiomeId = CurrentBiome?.Id;
				}
				
			}
			else if (GameState.CurrentWorld.Type == WorldModel.WorldType.Interior)
			{
				// Any other world type leaves newBiomeId null, which differs from a set
				// CurrentBiome and is passed on below.
				newBiomeId = "biome:interior";
			}
			
			// OnPlayerEnteredBiome, and with it the discovery log, runs only when the id actually
			// changes.
			if (CurrentBiome?.Id != newBiomeId)
			{
				OnPlayerEnteredBiome(newBiomeId);
			}
		}

		/// <summary>
		/// Advances every fade. A handler that ends Inactive is removed and gets no OnUpdate this
		/// frame.
		/// </summary>
		private static void UpdateBiomeHandlers(float dt)
		{
			foreach ((string id, IBiomeAmbience biomeAmbience) in ActiveBiomeAmbienceHandlers)
			{
				biomeAmbience.FadeHandler.Update(dt);
				if (biomeAmbience.FadeHandler.State == Ambience.FadeHandler.FadeState.Inactive)
				{
					ActiveBiomeAmbienceHandlers.Remove(id);
					continue;
				}
				biomeAmbience.OnUpdate(dt);
			}
		}

		/// <summary>
		/// Biome handlers draw first and weather draws over them; the other two draw methods keep
		/// the same order.
		/// </summary>
		public static void DrawOverTiles(SpriteBatch batch, in Matrix cameraScaleMatrix)
		{
			foreach (IBiomeAmbience biomeAmbienceHandler in ActiveBiomeAmbienceHandlers.Values)
			{
				biomeAmbienceHandler.DrawOverTiles(batch, cameraScaleMatrix);
			}

			WeatherSystem.DrawOverTiles(batch, cameraScaleMatrix);
		}

		public static void DrawOverScreen(SpriteBatch batch)
		{
			foreach (IBiomeAmbience biomeAmbienceHandler in ActiveBiomeAmbienceHandlers.Values)
			{
				biomeAmbienceHandler.DrawOverScreen(batch);
			}
			
			WeatherSystem.DrawOverScreen(batch);
		}

		public static void DrawOverWorld(SpriteBatch batch)
		{
			foreach (IBiomeAmbience biomeAmbienceHandler in ActiveBiomeAmbienceHandlers.Values)
			{
				biomeAmbienceHandler.DrawOverWorld(batch);
			}
			
			WeatherSystem.DrawOverWorld(batch);
		}

		/// <summary>
		/// Blends one ambience value across the active handlers, weighted by fade strength. No
		/// handlers returns the standard value. A single handler at full strength returns its own
		/// value unchanged. Otherwise mixer adds each value and returns the weight it used, and
		/// strength missing below 1 goes to the standard value. Example: one handler at 0.6 is
		/// mixed with the standard value at 0.4. finalizer then divides by the summed weights.
		/// </summary>
		public static T GetAmbienceMix<T>(
			Dictionary<string, IBiomeAmbience> activeBiomeAmbienceHandlers,
			float hour,
			Func<IBiomeAmbience, float, T> getter,
			Func<float, T> standardGetter,
			Func<T, T, float, (T, float)> mixer,
			Func<T, float, T> finalizer) where T : struct
		{
			if (activeBiomeAmbienceHandlers.Count == 0)
			{
				return standardGetter(hour);
			}

			float weighting = 0f;
			if (activeBiomeAmbienceHandlers.Count == 1)
			{
				var ambience = activeBiomeAmbienceHandlers.Values.First();
				if (ambience.FadeHandler.Strength >= 1f-0.00001f)
					return getter(ambience, hour);
			}
			
			
			
			T mixValue = default;
			
			float totalStrength = 0;
			foreach (IBiomeAmbience biomeAmbienceHandler in activeBiomeAmbienceHandlers.Values)
			{
				float strength = biomeAmbienceHandler.FadeHandler.Strength;
				totalStrength += strength;
				(mixValue , float m) = mixer(mixValue, getter(biomeAmbienceHandler, hour), strength);
				weighting += m;
			}

			if (totalStrength < 1f)
			{
				float leftOverStrength = 1 - totalStrength;
				(mixValue , float m) = mixer(mixValue, standardGetter(hour), leftOverStrength);
				weighting += m;
			}
			
			// normalize
			return finalizer(mixValue, weighting);
		}
		
		public static Vector3 GetBiomeAmbientColor(float hour)
		{
			return GetAmbienceMix(ActiveBiomeAmbienceHandlers, hour, (ambience, f) =>
			{
				return ambience.GetAmbientColor(f);
			}, StandardBiomeAmbienceHandler.GetAmbientColor, (mixValue, value, strength) =>
			{
				// Colours are blended in Oklab space: sRGB goes to linear, then to Oklab, is
				// weighted here, and is converted back in the finalizer.
				Vector3 oklabValue = OkColorHelper.linear_srgb_to_oklab(OkColorHelper.srgb_to_linear_srgb(value));
				// The weight is the strength eased by QuintInOut. Returning the same eased weight
				// lets the finalizer divide by the true sum.
				float w = strength.QuintInOut();
				mixValue += oklabValue * w;
				return (mixValue, w);
			}, (mixValue, weighting) =>
			{
				mixValue /= weighting;

				mixValue = OkColorHelper.linear_srgb_to_srgb(OkColorHelper.oklab_to_linear_srgb(mixValue));
				return mixValue;
			});
		}

		public static float GetBiomeBasedTimeBasedLightCurve(float hour)
		{
			return GetAmbienceMix(ActiveBiomeAmbienceHandlers, hour, (ambience, f) =>
			{
				return ambience.GetTimeBasedLightCurve(f);
			}, StandardBiomeAmbienceHandler.GetTimeBasedLightCurve, (mixValue, value, strength) =>
			{
				float w = strength.QuintInOut();
				mixValue += value * w;
				return (mixValue, w);
			}, (mixValue, weighting) =>
			{
				mixValue /= weighting;
				return mixValue;
			});
		}

		public static float GetBiomeBasedWind(float hour)
		{
			return GetAmbienceMix(ActiveBiomeAmbienceHandlers, hour, (ambience, f) =>
			{
				return ambience.GetWind(f);
			}, StandardBiomeAmbienceHandler.GetWind, (mixValue, value, strength) =>
			{
				float w = strength.QuintInOut();
				mixValue += value * w;
				return (mixValue, w);
			}, (mixValue, weighting) =>
			{
				mixValue /= weighting;
				return mixValue;
			});
		}

		public static float GetBiomeBasedWetness(float hour)
		{
			return GetAmbienceMix(ActiveBiomeAmbienceHandlers, hour, (ambience, f) =>
			{
				return ambience.GetWetness(f);
			}, StandardBiomeAmbienceHandler.GetWetness, (mixValue, value, strength) =>
			{
				float w = strength.QuintInOut();
				mixValue += value * w;
				return (mixValue, w);
			}, (mixValue, weighting) =>
			{
				mixValue /= weighting;
				return mixValue;
			});
		}

		public static (Vector3 Color, Vector3 SunDirection) GetBiomeSunColorAndDirection(float hour)
		{
			return GetAmbienceMix(ActiveBiomeAmbienceHandlers, hour, (ambience, f) =>
			{
				return ambience.GetSunColorAndDirection(f);
			}, StandardBiomeAmbienceHandler.GetSunColorAndDirection, (mixValue, value, strength) =>
			{
				Vector3 oklabColorValue = OkColorHelper.linear_srgb_to_oklab(OkColorHelper.srgb_to_linear_srgb(value.Color));
				
				float w = strength.QuintInOut();
				mixValue.Color += oklabColorValue * w;
				// Directions use the raw strength and are normalized rather than divided. If
				// TryNormalize fails, for example when directions cancel out, the standard sun
				// direction is used.
				mixValue.SunDirection += value.SunDirection * strength;
				return (mixValue, w);
			}, (mixValue, weighting) =>
			{
				mixValue.Color /= weighting;
				mixValue.Color = OkColorHelper.linear_srgb_to_srgb(OkColorHelper.oklab_to_linear_srgb(mixValue.Color));

				if (!mixValue.SunDirection.TryNormalize(out mixValue.SunDirection))
					mixValue.SunDirection = StandardBiomeAmbienceHandler.GetSunColorAndDirection(hour).Item2;
				
				return mixValue;
			});
		}

		public static (Vector3 Color, Vector3 MoonDirection) GetBiomeMoonColorAndDirection(float hour)
		{
			return GetAmbienceMix(ActiveBiomeAmbienceHandlers, hour, (ambience, f) =>
			{
				return ambience.GetMoonColorAndDirection(f);
			}, StandardBiomeAmbienceHandler.GetMoonColorAndDirection, (mixValue, value, strength) =>
			{
				Vector3 oklabColorValue = OkColorHelper.linear_srgb_to_oklab(OkColorHelper.srgb_to_linear_srgb(value.Color));
				
				float w = strength.QuintInOut();
				mixValue.Color += oklabColorValue * w;
				mixValue.MoonDirection += value.MoonDirection * strength;
				return (mixValue, w);
			}, (mixValue, weighting) =>
			{
				mixValue.Color /= weighting;
				mixValue.Color = OkColorHelper.linear_srgb_to_srgb(OkColorHelper.oklab_to_linear_srgb(mixValue.Color));

				if (!mixValue.MoonDirection.TryNormalize(out mixValue.MoonDirection))
					mixValue.MoonDirection = StandardBiomeAmbienceHandler.GetMoonColorAndDirection(hour).Item2;
				
				return mixValue;
			});
		}

		
		
		/// <summary>
		/// The biome colour is multiplied component by component by the weather colour.
		/// </summary>
		public static Vector3 GetAmbientColor(float hour)
		{
			hour = MathExtension.Mod(hour, 24);
			
			return GetBiomeAmbientColor(hour) * WeatherSystem.GetAmbientcolor(hour);
		}

		public static float GetWind(float hour)
		{
			hour = MathExtension.Mod(hour, 24);
			// Weather scales the biome wind by multiplication.
			return GetBiomeBasedWind(hour) * WeatherSystem.GetWeatherBasedWind(hour);
		}

		public static float GetWetness(float hour)
		{
			hour = MathExtension.Mod(hour, 24);
			// Wetness takes the larger of biome and weather, clamped to 0..1. For example, 0.2 and
			// 0.7 give 0.7.
			return MathF.Max(GetBiomeBasedWetness(hour), WeatherSystem.GetWeatherBasedWetness(hour)).Limit0To1();
		}

		public static void SetSunLight(DirectionalLight sun)
		{
			float hour = TimeSystem.Hour;
			(Vector3 color, Vector3 sunDirection) = GetBiomeSunColorAndDirection(hour);
			
			// A near-black biome colour (squared length under 0.001) disables the light before any
			// weather tint is applied.
			if (color.LengthSquared() < 0.001f)
			{
				sun.Enabled = false;
				return;
			}
			
			// Weather changes only the colour; the direction comes from the biome mix alone.
			color *= WeatherSystem.GetWeatherSunColorAndDirection(hour).Item1;
			sun.Color = color;
			sun.Direction = sunDirection;
			sun.Enabled = true;
		}
		
		public static void SetMoonLight(DirectionalLight moon)
		{
			float hour = TimeSystem.Hour;
			(Vector3 color, Vector3 sunDirection) = GetBiomeMoonColorAndDirection(hour);
			
			// Uses the same cut-off and order as SetSunLight, with the moon blend and moon weather
			// colour.
			if (color.LengthSquared() < 0.001f)
			{
				moon.Enabled = false;
				return;
			}
			color *= WeatherSystem.GetWeatherMoonColorAndDirection(hour).Item1;
			moon.Color = color;
			moon.Direction = sunDirection;
			moon.Enabled = true;
		}

		public static float GetTimeBasedLightCurve()
		{
			// Old mode skips the cached blend and uses the standard curve at the unwrapped hour.
			if (WorldHandler.Mode == WorldHandler.WorldMode.Old)
				return StandardBiomeAmbienceHandler.GetTimeBasedLightCurve(TimeSystem.Hour);
			
			return _timeBasedLightCurve;
		}
	}

}

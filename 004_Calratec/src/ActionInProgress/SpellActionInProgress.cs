/*
 * A timed spell-cast bar that needs no hits to fill. Each Update adds progress scaled by frame
 * time, creates the start sound on the entity on the first frame it can, and then keeps that sound
 * at the entity's position. Draw recomputes the layout every frame and renders a box centred a
 * little below the screen middle, with a fill that follows CurrentProgress / RequiredProgress and
 * the caption drawn over it. Verify always passes, a failed hit does nothing, and leaving the
 * action stops and drops the sound.
 */
using Calratec.CandideUI;
using Calratec.Graphics.Fonts;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Shared.ActionInProgress;
using Microsoft.Xna.Framework.Graphics;
using Shared;
using Shared.Combat.Spells;
using Shared.Models;
using Shared.Helpers;
using Shared.Entity;

namespace Calratec.ActionInProgress
{
	public class SpellActionInProgress : ClientActionInProgress
	{
		/// <summary>
		/// Static readonly, so each sheet is loaded once when the type is first used and is shared
		/// by every instance.
		/// </summary>
		static readonly SpriteSheet Sheet = Content.SpriteSheet("media/interface/ui_parts/progress_bar", 6, 6);
		static readonly SpriteSheet FillSheet = Content.SpriteSheet("media/interface/ui_parts/progress_bar_fill", 2, 2);
		static readonly SpriteSheet FillSheet2 = Content.SpriteSheet("media/interface/ui_parts/progress_bar_fill_2", 2, 2);

		private readonly string _displayText;

		const int TileSize = 6;

		public readonly string StartSoundEvent;
		public AudioEvent AudioEvent;

		private float _hitX;
		private float _playAreaSecondsInterval = 1;
		private float _playAreaWidth;
		private Vector2 _progressBarSize = new Vector2(210, 20);
		private Vector2 _progressBarPos = Vector2.Zero;
		private Vector2 _progressBarOffset = Vector2.Zero;

		public SpellActionInProgress(ActionInProgressHitArea[] hitAreas, Shared.Entity.EntityWrapper entity, string displayText, ActionInProgressAnimation animationType, IActionInProgressController controller, float requiredProgress, string startSoundEvent) : base(hitAreas, entity, animationType, controller, requiredProgress, 1, false)
		{
			_displayText = displayText;
			StartSoundEvent = startSoundEvent;
		}

		public override bool Verify()
		{
			return true;
		}

		public override void OnFail(bool faultyHit)
		{

		}

		public override void OnActionLeft()
		{
			base.OnActionLeft();


			// Clearing the field after stopping makes a later Update create a fresh sound event
			// instead of driving the stopped one.
			if(AudioEvent != null)
			{
				AudioEvent?.Stop(false);
				AudioEvent = null;
			}
		}

		public override void Update(float dt)
		{
			base.Update(dt);

			// The rate is 100 units per second. At dt = 0.016 one frame adds 1.6, so a
			// RequiredProgress of 100 fills in about one second.
			DoProgress(100f * dt);

			// A blank StartSoundEvent leaves AudioEvent null, so this check runs again each frame
			// and never creates anything.
			if (AudioEvent == null)
			{
				if(!string.IsNullOrWhiteSpace(StartSoundEvent))
				{
					var sound = new AudioEventArgs(StartSoundEvent, true);
					AudioEvent = AudioEventFactory.CreateAudioEvent(sound, false, false, Entity);
				}
			}
			else
			{
				AudioEvent.SetPosition(Entity.Position);
				AudioEvent.Update(dt);
			}
				
		}

		/// <summary>
		/// Centres the bar on the viewport, then moves it 44 scaled units down. Example: viewport
		/// 1920x1080, scale 2 gives X = 960 - 210 = 750 and Y = 540 - 20 + 88 = 608.
		/// </summary>
		void CalculateSizes()
		{
			var h = Globals.GraphicsDevice.Viewport.Height;
			var w = Globals.GraphicsDevice.Viewport.Width;

			_progressBarPos = new Vector2(w / 2f - _progressBarSize.X / 2f * CandideUiSystem.Scale,
				h / 2f - _progressBarSize.Y / 2f * CandideUiSystem.Scale);

			_progressBarPos += new Vector2(0, 44) * CandideUiSystem.Scale;
		}

		/// <summary>
		/// This ratio is not clamped. Draw handles values above 1 and values at or below 0.
		/// </summary>
		float PercentageProgress => CurrentProgress / RequiredProgress;

		public override void Draw(SpriteBatch batch)
		{
			CalculateSizes();

			var cBatch = Globals.CustomSpriteBatch.Reset(batch);

			var progressPercent = PercentageProgress;

			float progressBarSize;
			// Fill length in unscaled units is the inner width (bar width minus 2) times the
			// ratio. It is capped at 208 above 1 and is 0 at or below 0, so 50% gives 104.
			if (progressPercent > 1)
				progressBarSize = _progressBarSize.X - 2;
			else if (progressPercent <= 0)
				progressBarSize = 0;
			else
				progressBarSize = (_progressBarSize.X - 2) * PercentageProgress;

			progressBarSize *= CandideUiSystem.Scale;

			var outerBoxOffset = _progressBarPos + _progressBarOffset * CandideUiSystem.Scale;
			var outerBoxSize = _progressBarSize * CandideUiSystem.Scale;
			Sheet.DrawBox(cBatch, outerBoxOffset, outerBoxSize, CandideUiSystem.Scale);

			// The fill is inset one scaled unit on every side and its length is raised to at least
			// 4 scaled units. Any small positive progress therefore still shows.
			if (progressBarSize > 0)
			{
				//filled
				var fillBoxOffset = new Vector2(1, 1) * CandideUiSystem.Scale; // offset within big box to for fill box draw
				var minimumWidth = 4 * CandideUiSystem.Scale; // mimimumn size of fill box

				if (progressBarSize < minimumWidth)
					progressBarSize = minimumWidth;

				var fillOffset = new Vector2(outerBoxOffset.X + fillBoxOffset.X, outerBoxOffset.Y + fillBoxOffset.Y);
				var fillBoxSize = new Vector2(progressBarSize - fillBoxOffset.X * 2, outerBoxSize.Y - fillBoxOffset.Y * 2);

				FillSheet2.DrawBox(cBatch, fillOffset, fillBoxSize, CandideUiSystem.Scale);
			}

			var displayText = _displayText;

			// Centres the caption horizontally over the box by shifting it left just over half its
			// measured width, and sets it a tenth of its height below the box's top edge.
			FontManager.OculiOutline.RenderFont.DrawText(batch, displayText, outerBoxOffset + outerBoxSize * new Vector2(0.5f, 0)
				 + FontManager.OculiOutline.RenderFont.MeasureString(displayText) * new Vector2(-0.51f, 0.1f), Color.White, scale: new Vector2(1));

		}

		public override void DoProgress(float progress)
		{
			progress *= 1;
			base.DoProgress(progress);
		}

	}
}

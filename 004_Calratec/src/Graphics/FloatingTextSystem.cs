/*
 * Keeps short-lived floating labels for damage, healing, stacked messages and missing energy in
 * screen space. Each Add method fills a pooled FloatText while holding the Texts lock.
 * AddTextWithoutOverlap then builds the label's string and size, merges it with matching stacks
 * and nudges it clear of other labels. Update advances timers, lifts labels, keeps entity-tied
 * labels on their entity and returns expired ones to the pool. Draw copies the set under the lock,
 * then renders outside it with fade, slide-in, pop-in scale and an optional icon.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Calratec.Database;
using Calratec.Graphics.Fonts;
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Calratec.Multiplayer;
using DorleZa.Shared.Algorithms;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Graphics;
using FontStashSharp;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Models.Items;

namespace Calratec.Graphics;

public static class FloatingTextSystem
{
	/// <summary>
	/// The shown methods touch the set only inside lock (Texts). The lock is reentrant, so Remove
	/// can take it again from within Update or an Add.
	/// </summary>
	public static readonly HashSet<FloatText> Texts = [];
	/// <summary>
	/// Pooled instances keep their old values, so each Add method assigns fields explicitly.
	/// </summary>
	private static readonly ObjectPool<FloatText> TextPool = new ObjectPool<FloatText>(256);
	private static readonly List<FloatText> SortedTextsReuseList = [];
	
	public class FloatText
	{
		public string Text;
		public Vector2 Position, StartPosition;
		public Color Color;
		public float Timer;
		public float TextScale;
		public float SpeedMultiplier;
		public bool Italics;
		public float LifeLength;
		public float Opacity;
		public float Number;
		public string StackId, PrefixText, Suffix;
		public string IconId;
		public bool FollowEntity;
		public Guid EntityId;
		public Vector2 EntityPos;
		public bool DamageStyle;
		public Vector2 Bounds;
		
		/// <summary>
		/// Damage style always shows the number; other labels show it in parentheses only when it
		/// is above 1. Bounds is a rough size: GetBounds, plus 5.6 wide for an icon, divided by
		/// CameraScale/3, then scaled by 1.3333334. With CameraScale 3, "+12.5" is 21.5 by 7.25,
		/// which becomes about 28.7 by 9.7.
		/// </summary>
		public void UpdateText()
		{
			if (DamageStyle)
				Text = string.Create(CultureInfo.InvariantCulture, $"{PrefixText}{Number}{Suffix}");
			else if (Number > 1)
				Text = string.Create(CultureInfo.InvariantCulture, $"{PrefixText} ({Number}){Suffix}");
			else
				Text = string.Create(CultureInfo.InvariantCulture, $"{PrefixText}{Suffix}");
			Bounds = GetBounds(Text);
			if (IconId != null)
				Bounds.X += 5.6f;
			Bounds /= Globals.CameraScale / 3f;
			Bounds *= 1.3333334f;
		}
	}
	
	public static void Update(float dt)
	{
		lock (Texts)
		{
			foreach (FloatText text in Texts)
			{
				text.Timer += dt;

				// Upward speed is a QuadIn-eased value from 0 to 30, driven by the timer's
				// progress between 0.65 s and LifeLength. Subtracting it from Y moves the label up
				// the screen.
				var ease = CandideMathHelper.InterpolateBetween(InterpolationHelperExtemsion.QuadIn(CandideMathHelper.From0To1Between(text.Timer, 0.65f, text.LifeLength)), 0f, 30f);
				text.Position.Y -= dt * ease * text.SpeedMultiplier;

				// The label shifts by how far the entity moved on screen since EntityPos was
				// recorded. This happens during the first 0.125 s, or always when FollowEntity is
				// set. Position and StartPosition move together, so the slide-in offset survives.
				// If the entity is gone, the label stays put.
				if (text.Timer <= 0.125f || text.FollowEntity)
				{
					if (GameState.Entities.TryGetValue(text.EntityId, out var entity))
					{
						var entityScreenPos = entity.Position.ToScreenSpace();
						text.Position += entityScreenPos - text.EntityPos;
						text.StartPosition += entityScreenPos - text.EntityPos;
						text.EntityPos = entityScreenPos;
					}
				}
			}
			RemoveDoneEntries();
		}
	}
	
	public static void Draw(SpriteBatch batch, Matrix cameraMatrix)
	{
		lock (Texts)
		{
			if (Texts.Count == 0) return;
			
			// Only the copy is made under the lock, so sorting and drawing do not block Update or
			// the Add methods.
			SortedTextsReuseList.Clear();
			SortedTextsReuseList.AddRange(Texts);
		}
		
		var cameraPosition = Globals.Game.Camera.CurrentPositionCenter;
		var viewportWidth = batch.GraphicsDevice.Viewport.Width * 0.8f;
		// Labels farther than 80% of the viewport width from the camera centre are skipped;
		// comparing squared distances avoids a square root.
		var cameraDistSquared = viewportWidth * viewportWidth;
		var uniformTextScale = 1.3333334f;
		var fontScale = FontManager.FontScale;
		var normalFont = FontManager.OculiTabularOutline.FontProvider.GetRenderFont(fontScale);
		var italicFont = FontManager.OculiItalicTabularOutline.FontProvider.GetRenderFont(fontScale);
		
		// Highest Timer first, so newer labels are drawn on top of older ones.
		SortedTextsReuseList.Sort((a, b) => b.Timer.CompareTo(a.Timer));
		
		foreach (var text in SortedTextsReuseList)
		{
			if (Vector2.DistanceSquared(text.Position, cameraPosition) > cameraDistSquared)
				continue;

			var color = text.Color;
			// Alpha replaces whatever alpha Color had: a cubic fade over 0.65 s to LifeLength,
			// times Opacity. A label with Opacity 0.5 therefore peaks at 127.
			var progress = InterpolationHelperExtemsion.CubeOut(CandideMathHelper.From1To0Between(text.Timer, 0.65f, text.LifeLength));
			color.A = (byte) (255 * progress * text.Opacity); // Makes text fade
			
			// During the first 0.15 s the drawn point eases from StartPosition to Position; after
			// that it sits at Position, mapped through the camera matrix.
			var drawPosition = Vector2.Transform(CandideMathHelper.InterpolateBetween(InterpolationHelperExtemsion.CubeOut(CandideMathHelper.From0To1Between(text.Timer, 0f, 0.15f)), text.StartPosition, text.Position), cameraMatrix);
			var font = text.Italics ? italicFont : normalFont;
			// Measured with the real font. The origin becomes the full width and minus half the
			// height.
			var bounds = font.TextBounds(text.Text, Vector2.Zero, new Vector2(text.TextScale));
			var textSize = new Vector2(bounds.X2 - bounds.X, bounds.Y2 - bounds.Y);
			textSize.Y *= -0.5f;

			var currentDrawPosition = drawPosition;
			var wiggleScale = 1f;
			// Scale pops from 0.7 up to 1 with BackOut between 0.1 s and 0.5 s. From 1.1 s on it
			// stays at 1.
			if (text.Timer < 1.1f)
				wiggleScale = CandideMathHelper.InterpolateBetween(InterpolationHelperExtemsion.BackOut(CandideMathHelper.From0To1Between(text.Timer, 0.1f, 0.5f)), 0.7f, 1f);
			var textScale = new Vector2(wiggleScale * uniformTextScale * text.TextScale);
			var icon = IconDataBase.GetIconOrNull(text.IconId)?.GetIconOrNull(IconFlag.None);
			if (icon != null)
			{
				// The icon sits beside the text at half the measured text size (2 less on Y) plus
				// its own half size, all scaled with the text, and shares the faded colour.
				var iconOffset = currentDrawPosition;
				var iconOrigin = new Vector2(icon.Value.SpriteSheet.SpriteWidth, icon.Value.SpriteSheet.SpriteHeight) * 0.5f;
				iconOffset.X += (bounds.X2 - bounds.X) * 0.5f * textScale.X;
				iconOffset.Y += (bounds.Y2 - bounds.Y) * 0.5f * textScale.Y - 2 * textScale.Y;
				iconOffset += iconOrigin * textScale;
				batch.Draw(icon.Value.SpriteSheet.Texture, iconOffset, icon.Value.SpriteSheet.GetFrame(icon.Value.Frame), color, 0f, iconOrigin, textScale, SpriteEffects.None, 0f);
			}
			
			font.DrawText(batch, text.Text, currentDrawPosition, color, 0f, textSize, textScale);
		}
	}
	
	private static void RemoveDoneEntries()
	{
		foreach (var text in Texts)
			if (text.Timer >= text.LifeLength)
				Remove(text);
	}
	
	/// <summary>
	/// After this the object may be reused by a later Add, so callers must drop their reference.
	/// </summary>
	public static void Remove(FloatText text)
	{
		lock (Texts)
		{
			TextPool.Return(text);
			Texts.Remove(text);
		}
	}
	
	/// <summary>
	/// Green "+amount" rounded to one decimal (12.345 shows as 12.3). It starts 36 px above the
	/// entity, slides to 58 px above and follows it for 2 s. Entities outside fog of war get no
	/// label.
	/// </summary>
	public static void AddNewHealText(float healAmount, EntityWrapper entity)
	{
		if (DeferredRenderer.IsOutsideFoW(entity))
			return;
		
		healAmount = MathF.Round(healAmount, 1);
		
		lock (Texts)
		{
			var text = TextPool.GetObject();
			var entityPos = entity.Position;

			text.StartPosition = entityPos.ToScreenSpace() + new Vector2(0, -10);
			text.Position = text.StartPosition + new Vector2(0, -22f);
			text.DamageStyle = true;
			text.Color = Color.White;
			text.Timer = 0;
			text.LifeLength = 2f;
			text.Opacity = 1f;
			text.StackId = null;
			text.Number = healAmount;
			text.Suffix = null;
			text.PrefixText = null;
			text.IconId = null;
			text.FollowEntity = false;
			text.Bounds = Vector2.Zero;
			text.EntityPos = Vector2.Zero;
			text.TextScale = 1f;
			text.SpeedMultiplier = 1f;
			text.Italics = false;
			text.Color = StyleHelper.TextGreenColor;
			
			text.StartPosition.Y -= 26;
			text.Position.Y -= 26;
			
			text.PrefixText = "+";
			text.FollowEntity = true;
			text.EntityId = entity.Id;
			text.EntityPos = entityPos.ToScreenSpace();
			
			text.StackId = null;
			AddTextWithoutOverlap(text);
		}
	}
	
	public static void AddNewDamageText(float displayDamage, DamageInfo damageInfo)
	{
		var enemy = damageInfo.Victim;
		
		if (DeferredRenderer.IsOutsideFoW(enemy))
			return;
		
		lock (Texts)
		{
			var text = TextPool.GetObject();
			var entityPos = enemy.Position;
			
			// The label is pulled in X and Y from the hit point toward the victim's centre by at
			// most 6 units, or 24 for skills. For a hit 10 units out, a basic attack ends 4 units
			// from centre and a skill ends at the centre.
			var hitPos = damageInfo.HitPosition ?? entityPos;
			var entityToHitVector = entityPos - hitPos;
			var distance = entityToHitVector.Length();
			
			if (distance > 0)
			{
				var maxDistance = 6; // Player
				if (damageInfo.AttackType == AttackType.Skill)
					maxDistance = 24;
				var textMoveDistance = Math.Min(maxDistance, distance);
				hitPos += entityToHitVector.ToVector2().NormalizeReturnSafe().ToVector3Xy() * textMoveDistance;
			}
			
			// The lift is 12, or the victim's collision height plus Z when that is lower.
			var height = 12f;
			if (enemy.Mask.HasFlags(Component.CollisionHeight) && enemy.CollisionHeight + entityPos.Z < height)
				height = enemy.CollisionHeight + entityPos.Z;
			// A random circle point, scaled 8 sideways and 1 vertically, spreads out simultaneous
			// hits.
			var pointInCircle = Globals.ParticleRandom.NextPointInCircle();
			text.StartPosition = hitPos.ToScreenSpace() + new Vector2(pointInCircle.X * 8f, -height + 2 - 10);
			text.Position = text.StartPosition + new Vector2(0, pointInCircle.Y * 1f - 22);
			text.DamageStyle = true;
			text.Color = StyleHelper.TextNormalColor;
			text.Timer = 0;
			text.LifeLength = 1f;
			text.Opacity = 1f;
			text.StackId = null;
			text.Number = displayDamage;
			text.Suffix = null;
			text.PrefixText = null;
			text.IconId = null;
			text.FollowEntity = false;
			text.EntityPos = Vector2.Zero;
			text.TextScale = 1f;
			text.SpeedMultiplier = 1f;
			text.Italics = false;
			text.EntityId = enemy.Id;
			var position = enemy.Position.ToScreenSpace();
			text.EntityPos = position;
			// Critical hits add "!", turn yellow and last 1.5 s.
			if (damageInfo.HitInfo.Critical)
			{
				text.Suffix = "!";
				text.Color = ColorPaletteHelper.Yellow;
				text.LifeLength += 0.5f;
			}

			// Damage to the local player shows as a raised, warning-coloured "-amount".
			if (PlayerHelper.IsLocalPlayer(enemy))
			{
				text.Color = StyleHelper.TextWarningColor;
				text.StartPosition.Y -= 26;
				text.Position.Y -= 26;
				text.PrefixText = "-";
			}
			else if (!PlayerHelper.IsLocalPlayer(damageInfo.SourceEntity))
			{
				// Damage that involves no local player: halving Color only dims RGB here, because
				// Draw rewrites alpha from Opacity 0.5.
				text.Opacity = 0.5f;
				text.Color *= 0.5f;
			}

			// Gathering hits show the equipped axe or pickaxe icon, or no icon if that slot is
			// empty.
			if (damageInfo.AssociatedSkillId == "skill:woodcutting")
			{
				text.IconId = PlayerEquipmentHelper.GetEquippedItemForType(EquipmentType.Axe)?.Data.Icon;
				text.Color = StyleHelper.TextBlueColor;
			}
			else if (damageInfo.AssociatedSkillId == "skill:mining")
			{
				text.IconId = PlayerEquipmentHelper.GetEquippedItemForType(EquipmentType.Pickaxe)?.Data.Icon;
				text.Color = StyleHelper.TextBlueColor;
			}
			
			AddTextWithoutOverlap(text);
		}
	}
	
	/// <summary>
	/// stackCount seeds Number for merging and the "(n)" display. A non-zero timer starts the label
	/// partway through its animation.
	/// </summary>
	public static void AddNewFloatText(string baseText, Vector2 position, Color color, string? stackId = null, int stackCount = 1, float timer = 0f, string? iconId = null, float scale = 1f, bool italics = false, float duration = 2f, float speedMultiplier = 1f)
	{
		lock (Texts)
		{
			var text = TextPool.GetObject();
			
			text.DamageStyle = false;
			text.PrefixText = baseText;
			text.Position = position - new Vector2(0, 14);
			text.StartPosition = position;
			text.Color = color;
			text.Timer = timer;
			text.StackId = stackId;
			text.Number = stackCount;
			text.LifeLength = duration;
			text.Opacity = 1f;
			text.Suffix = null;
			text.IconId = iconId;
			text.FollowEntity = false;
			text.Bounds = Vector2.Zero;
			text.EntityPos = Vector2.Zero;
			text.EntityId = default;
			text.TextScale = scale;
			text.SpeedMultiplier = speedMultiplier;
			text.Italics = italics;
			
			AddTextWithoutOverlap(text);
		}
	}

	/// <summary>
	/// Shows Energy minus energyCost with one decimal, so energy 2 and cost 5 gives "-3.0".
	/// Starting at Timer 0.9 puts it late in the animation. Because of its stack id, it absorbs
	/// earlier ones that are under 1 s old or within 80 px.
	/// </summary>
	public static void AddNewMissingEnergyText(float energyCost, EntityWrapper entity)
	{
		var missingEnergy = entity.Energy - energyCost;
		var prefixText = missingEnergy.ToString("0.0", CultureInfo.InvariantCulture);
		var position = entity.Position.ToScreenSpace() + new Vector2(0, -40);
		var iconId = "ui:energy";
		lock (Texts)
		{
			var text = TextPool.GetObject();
			text.DamageStyle = false;
			text.PrefixText = prefixText;
			text.Position = position;
			text.StartPosition = position + new Vector2(0, 14);
			text.Color = Color.White;
			text.Timer = 0.9f;
			text.StackId = "missing_energy";
			text.Number = 0;
			text.LifeLength = 2f;
			text.Opacity = 1f;
			text.Suffix = null;
			text.IconId = iconId;
			text.Bounds = Vector2.Zero;
			text.FollowEntity = true;
			text.EntityId = entity.Id; 
			text.EntityPos = entity.Position.ToScreenSpace();
			text.TextScale = 1f;
			text.SpeedMultiplier = 1f;
			text.Italics = false;
			
			AddTextWithoutOverlap(text);
		}
	}
	
	/// <summary>
	/// Callers hold the lock.
	/// </summary>
	private static void AddTextWithoutOverlap(FloatText text)
	{
		text.UpdateText();
		
		// Same-stack labels are absorbed: their Number is added and they are removed. Those at
		// least 1 s old and 80 px or more away are left alone. Merging 2 and 3 gives "(5)".
		if (text.StackId != null)
		{
			foreach (var existingText in Texts)
			{
				if (existingText.StackId != text.StackId)
					continue;
				if (existingText.Timer >= 1 && Vector2.Distance(text.Position, existingText.Position) >= 80)
					continue;
				text.Number += existingText.Number;
				Remove(existingText);
			}

			text.UpdateText();
		}

		// Up to 40 passes. Each overlap offers three spots: past the other label's Bottom edge,
		// left of it, or past its Right edge. The spot nearest the original position wins. Spots
		// nearer than the last move are ruled out, so the label only moves outward and cannot
		// bounce back. Labels with under 0.4 s left are ignored.
		var intersects = true;
		var pos = text.Position;
		var bestDistance = 0f;
		var iterations = 0;
		while (intersects && iterations < 40)
		{
			intersects = false;
			iterations++;
			foreach (var existingText in Texts)
			{
				var rect = new RectangleF(text.Position, text.Bounds);
				var existingRect = new RectangleF(existingText.Position, existingText.Bounds);
				if (existingText.LifeLength - existingText.Timer < 0.4f)
					continue;
				if (rect.Intersects(existingRect))
				{
					intersects = true;
					var topPos = new Vector2(text.Position.X, existingRect.Bottom + 0.001f);
					var leftPos = new Vector2(existingText.Position.X - text.Bounds.X - 0.001f, text.Position.Y);
					var rightPos = new Vector2(existingRect.Right + 0.001f, text.Position.Y);
					var topDistance = Vector2.DistanceSquared(topPos, pos);
					if (topDistance < bestDistance)
						topDistance = float.MaxValue;
					var leftDistance = Vector2.DistanceSquared(leftPos, pos);
					if (leftDistance < bestDistance)
						leftDistance = float.MaxValue;
					var rightDistance = Vector2.DistanceSquared(rightPos, pos);
					if (rightDistance < bestDistance)
						rightDistance = float.MaxValue;
					
					if (topDistance < leftDistance) {
						if (topDistance < rightDistance) {
							text.Position = topPos;
							bestDistance = topDistance;
						} else {
							text.Position = rightPos;
							bestDistance = rightDistance;
						}
					} else if (rightDistance < leftDistance) {
						text.Position = rightPos;
						bestDistance = rightDistance;
					} else {
						text.Position = leftPos;
						bestDistance = leftDistance;
					}

					// All three spots were ruled out, so the label stays where it is, even if it
					// still overlaps.
					if (bestDistance >= float.MaxValue)
					{
						intersects = false;
						break;
					}
				}
			}
			// Keeps the slide-in vertical after a sideways nudge.
			text.StartPosition.X = text.Position.X;
		}
		
		Texts.Add(text);
	}
	
	public static void Clear()
	{
		lock (Texts)
		{
			foreach (var text in Texts)
				TextPool.Return(text);
			Texts.Clear();
		}
	}

	/// <summary>
	/// Estimate from character count alone, so placement needs no font.
	/// </summary>
	private static Vector2 GetBounds(string text)
	{
		var textWidth = text.Length * 3.9f;
		var textHeight = 7;
		return new Vector2(textWidth + 2f, textHeight + 0.25f);
	}
}

/*
 * Runs construction mode as a singleton mode manager that owns a ConstructionDesktop and a
 * ConstructingHandler. Each frame, Update exits when the workbench is gone or left behind, handles
 * the close, inventory and secondary keys, lets the handler process placement, and finds the
 * building or decoration under the cursor so a primary press can select it in ConstructionContext.
 * SetShowingUi shows or hides the main window and also flips
 * ControllerUiInputSystem.DisableUiTemporarily, so controller input goes either to the UI or to
 * the world. Drawing adds placement and highlight visuals, a name label over the town core, a
 * warning label over buildings outside the town, and a controller crosshair.
 */
using Calratec.CandideUI;
using Calratec.CandideUI.ConstructionsUi;
using Calratec.CandideUI.Windows;
using Calratec.Database;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Systems;
using Calratec.Graphics.Fonts;
using Calratec.Input;
using Calratec.PlayerMode.Construction.Constructing;
using Calratec.Sound;
using DorleZa.Shared.Graphics;
using ObteRa.Models.Town;
using ObteRa.Toolkit;
using Calratec.CandideUI.Tooltip;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared;
using Shared.Entity;
using Shared.Models.Construction;
using Shared.Text;
using System;
using Calratec.CandideUI.ImmediateUi;
using Calratec.CalratecUI;

namespace Calratec.PlayerMode.Construction
{
	public class ConstructionModeManager : AbstractModeManager
	{
		public static readonly ConstructionModeManager Instance = new ConstructionModeManager();

		public TownModel Town;
		public EntityWrapper WorkbenchEntity;
		/// <summary>
		/// Holds the id and kind of the entity under the cursor. Only Item2 is reset each frame, so
		/// Item1 can hold an old id whenever Item2 is None.
		/// </summary>
		private (Guid, ConstructionType) _target;
		/// <summary>
		/// The town count seen at the last lookup while Town was null. When the count changes,
		/// Update searches for a nearby town.
		/// </summary>
		private int _lastTownCount;
		/// <summary>
		/// Together with the next field, remembers the placement that was active before the
		/// secondary key swapped in the remove tool.
		/// </summary>
		private string _previousConstructionId;
		private int? _previousSubConstructionIndex;

		public static PlacingConstruction PlacingConstruction => Instance.ConstructingHandler.PlacingConstruction;
		public static string PlacingBiomeCategory => Instance.ConstructingHandler.PlacingBiomeCategory;
		/// <summary>
		/// With a controller the cursor is the camera centre in world space and the screen centre
		/// in window space. Otherwise both come from the mouse.
		/// </summary>
		private static Vector2 CursorWorldPos => CandideUiSystem.ControllerEnabled ? Globals.Game.Camera.PositionCenter : InputManager.MousePosition;
		private static Vector2 CursorWindowPos => CandideUiSystem.ControllerEnabled ? Globals.CenterOfScreen : InputManager.MouseWindowPosition;

		public ConstructionDesktop ConstructionDesktop => (ConstructionDesktop)CandideDesktop;
		public override CandideDesktop CandideDesktop { get; set; } = new ConstructionDesktop();
		public readonly ConstructingHandler ConstructingHandler = new ConstructingHandler();
		private readonly HighlightedBuilding _highlightedTarget = new HighlightedBuilding();

		public ConstructionModeManager()
		{
			// Clearing the selection always resets the placing position. With a controller and the
			// UI hidden, UI input stays disabled and the handler stops there. Otherwise, with a
			// controller, UI input is disabled while something is placed; when nothing is placed
			// it is re-enabled and the current primary press is marked consumed.
			ConstructingHandler.SelectedConstructionChanged += (_, construction) =>
			{
				if (construction == null)
				{
					RtsPlayerInputController.Instance.ResetPlacingPosition();

					if (CandideUiSystem.ControllerEnabled && !Controller_ShowingUi)
					{
						ControllerUiInputSystem.DisableUiTemporarily = true;
						return;
					}
				}
				if (CandideUiSystem.ControllerEnabled)
				{
					if (ConstructingHandler.PlacingConstruction != null)
					{
						ControllerUiInputSystem.DisableUiTemporarily = true;
					}
					else
					{
						ControllerUiInputSystem.DisableUiTemporarily = false;

						Keybinds.UiPrimary.PressConsumed = true;
					}

				}
			};
		}

		public void SetSelectedConstruction(string constructionId)
		{
			RtsPlayerInputController.Instance.ResetPlacingPosition();
			ConstructingHandler.SetSelectedConstruction(constructionId);
		}

		public override void OnEntering()
		{
			// OnEntering also runs from Update once a nearby town turns up, so all of this reset
			// and desktop setup happens again at that point.
			ConstructingHandler.ResetAll();
			_previousConstructionId = null;
			CandideExtendedInteractionsHandler.ResetDraggedContent();
			SoundPlayer.PlayEventOneShot("event:/interface/open_window", 1f, 1f);
			CandideUiSystem.SetDesktop(CandideDesktop);
			Globals.Game.ClientEventBusManager.SendEvent("ui-construction-ui-opened", string.Empty);
			// Controller users start with the UI hidden, mouse users with it shown.
			SetShowingUi(!CandideUiSystem.ControllerEnabled);
			// UI input is re-enabled while the details panel is open. When the panel closes, input
			// is disabled again unless the main UI is showing.
			ConstructionDesktop.DetailsDisplayWindow.Showed += (_, _) =>
			{
				ControllerUiInputSystem.DisableUiTemporarily = false;
			};
			ConstructionDesktop.DetailsDisplayWindow.Closed += (_, _) =>
			{
				if (!Controller_ShowingUi)
				{
					ControllerUiInputSystem.DisableUiTemporarily = true;
				}
			};
		}

		public bool Controller_ShowingUi;
		/// <summary>
		/// The single place that pairs main-window visibility with the controller UI-input flag.
		/// </summary>
		public void SetShowingUi(bool showUi)
		{
			Controller_ShowingUi = showUi;
			if (Controller_ShowingUi)
			{
				ControllerUiInputSystem.DisableUiTemporarily = false;
				if (!ConstructionDesktop.MainWindow.Visible)
					ConstructionDesktop.MainWindow.Show(ConstructionDesktop);
			}
			else
			{
				ControllerUiInputSystem.DisableUiTemporarily = true;
				ConstructionDesktop.MainWindow.Close();
			}
		}

		public void Exit()
		{
			CandideUiSystem.SetDesktop(null);
			BigModeManager.Instance.Exit();
		}

		public override void Update(GameTime gameTime)
		{
			// The handler reset runs before any early return below, so it happens every frame.
			ConstructingHandler.Reset();

			// Movable workbenches are compared by squared distance against 64 squared. For
			// example, offsets of 50 and 50 give 5000, which is above 4096, so the mode exits.
			// Immovable workbenches only exit when missing or removed.
			if (WorkbenchEntity == null || WorkbenchEntity.Removed || (!WorkbenchEntity.Immovable && (WorkbenchEntity.Position - Globals.Game.Player.Position).LengthSquared() > 64 * 64))
			{
				Exit();
				return;
			}

			// The close key is ignored while a modal is up or an input element has focus. Each
			// press removes one layer: cancel placement, else close the details panel, else hide
			// the controller UI, else with a controller leave the sub-mode (or exit when there is
			// no town), else exit.
			if (Keybinds.UiClose.Pressed() && !CandideModalWindow.ModalAlreadyExists(ConstructionDesktop) && CandideUiSystem.InputFocusableElement == null)
			{
				if (ConstructingHandler.PlacingConstruction != null)
				{
					SetSelectedConstruction(null);
				}
				else if (!ConstructionDesktop.UserPressedClose())
				{
					if (Controller_ShowingUi && CandideUiSystem.ControllerEnabled)
					{
						SetShowingUi(false);
					}
					else
					{
						if (CandideUiSystem.ControllerEnabled)
						{
							if (BigModeManager.Instance.Town == null)
							{
								Exit();
							}
							else
							{
								CandideTooltipWindow.Instance.SkipOneFrame = true;
								ConstructionContext.SetSubMode(SubMode.None);
							}
						}
						else
						{
							Exit();
						}
					}
					// Only the non-placement branches end the frame. Cancelling placement lets the
					// rest of Update run.
					return;
				}
			}

			// With a controller, the inventory key reopens the hidden construction UI, unless the
			// details panel, a modal or a focused input element is active.
			if (Keybinds.Inventory.Pressed() && CandideUiSystem.ControllerEnabled
			&& !ConstructionDesktop.DetailsDisplayWindow.Visible && !CandideModalWindow.ModalAlreadyExists(ConstructionDesktop)
			&& CandideUiSystem.InputFocusableElement == null
			)
			{
				SetShowingUi(true);
				return;
			}

			if (Town == null && GameState.Towns.Count != _lastTownCount)
			{
				// The count is stored even when no town is found, so the lookup runs once per
				// change rather than every frame.
				_lastTownCount = GameState.Towns.Count;
				ClientTownModel town = TownsManager.GetClosestTown(WorkbenchEntity.Position2);
				if (town != null)
				{
					Town = town.Model;
					OnEntering();
					return;
				}
			}

			// Placement, hovering and selection are skipped while the mouse is over the UI.
			if (IsMouseOverGui)
			{
				return;
			}

			// Pressing secondary, while primary is not held, swaps in the remove tool and saves
			// the current placement. Releasing secondary restores it, but only if the remove tool
			// is still selected.
			if (Keybinds.UiSecondary.Pressed() && !ConstructingHandler.Primary.Down())
			{
				_previousConstructionId = ConstructingHandler.PlacingConstruction?.DisplayConstructionId;
				_previousSubConstructionIndex = ConstructingHandler.PlacingConstruction?.SubSelectedConstruction
					?.SelectedConstructionIndex;
				SetSelectedConstruction("service:remove_construction_site");
			}

			ConstructingHandler.Update(Town);

			if (Keybinds.UiSecondary.Up())
			{
				if (ConstructingHandler.PlacingConstruction?.ConstructionId == "service:remove_construction_site")
				{
					// If nothing was being placed before, the saved id is null and this clears the
					// selection.
					SetSelectedConstruction(_previousConstructionId);
					if (_previousSubConstructionIndex.HasValue)
					{
						ConstructingHandler.PlacingConstruction?.SubSelectedConstruction
							?.SetSelectedIndex(_previousSubConstructionIndex.Value);
					}

					_previousSubConstructionIndex = null;
				}
			}

			UpdateHoveredTarget();
			// The hovered entity is looked up again by id each frame. If it no longer exists, the
			// highlight is cleared.
			switch (_target.Item2)
			{
				case ConstructionType.None:
					_highlightedTarget.SetEmpty();
					break;
				case ConstructionType.Building:
					if (GameState.TryGetBuilding(_target.Item1, out Building building))
						_highlightedTarget.Set(building, Town?.Id);
					else
						_highlightedTarget.SetEmpty();
					break;
				case ConstructionType.Decoration:
					if (GameState.TryGetDecoration(_target.Item1, out Decoration decoration))
						_highlightedTarget.Set(decoration, Town?.Id);
					else
						_highlightedTarget.SetEmpty();
					break;
				default:
					throw new ArgumentOutOfRangeException();

			}

			// A primary press on a highlighted entity that is not flagged FaultyBuildingTownId
			// marks the press consumed, sets the left-mouse soft lock, and then hands the
			// highlight to ConstructionContext.
			if (!_highlightedTarget.IsNull() && !_highlightedTarget.FaultyBuildingTownId && Calratec.Input.Keybinds.UiPrimary.Pressed())
			{
				Calratec.Input.Keybinds.UiPrimary.PressConsumed = true;
				Calratec.CalratecUI.MouseUiInputSystem.SoftLockMouseLeft = true;
				ConstructionContext.SetSelectedConstruction(_highlightedTarget);
			}
		}

		private void UpdateHoveredTarget()
		{
			// Nothing is hovered while placing, or with a controller while the UI or details panel
			// has focus.
			_target.Item2 = ConstructionType.None;
			if (PlacingConstruction != null)
			{
				return;
			}

			if (CandideUiSystem.ControllerEnabled)
			{
				if (Controller_ShowingUi || ConstructionDesktop.DetailsDisplayWindow.Visible || ControllerUiInputSystem.IsFocusingUi)
				{
					return;
				}
			}
			// Produces fractional tile coordinates. For example, with a tile size of 16, a cursor
			// at (100, 40) gives (6.25, 2.5).
			Vector2 cursorTilePosition = CursorWorldPos / SharedGlobals.TileSize;

			// Buildings are checked only when a town is set, and they take precedence over
			// decorations. The first match in iteration order wins.
			if (Town != null)
			{
				foreach (Building building in GameState.Buildings.Values)
				{
					if (building.Model.TileBounds.Contains(cursorTilePosition.X, cursorTilePosition.Y))
					{
						_target.Item1 = building.Model.Id;
						_target.Item2 = ConstructionType.Building;
						return;
					}
				}
			}
			foreach (Decoration decoration in GameState.Decorations.Values)
			{
				if (decoration.Model.TileBounds.Contains(cursorTilePosition.X, cursorTilePosition.Y))
				{
					_target.Item1 = decoration.Model.Id;
					_target.Item2 = ConstructionType.Decoration;
					return;
				}
			}
		}

		public override void OnLeaving()
		{
			ConstructionDesktop.CloseAll();
			ControllerUiInputSystem.DisableUiTemporarily = false;
		}

		public override void DrawInWorldUi(SpriteBatch batch)
		{
			// Placement and highlight visuals are hidden while the mouse is over the UI.
			if (IsMouseOverGui)
			{
				return;
			}

			ConstructingHandler.DrawInWorldUi(batch);
			_highlightedTarget.DrawInWorldUi(batch);
		}

		public override void DrawUI(UiRenderContext renderContext)
		{
			ConstructionSitesSystem.DrawConstructionSitesUi(renderContext, RtsPlayerInputController.Instance.PlacingPosition, CursorWindowPos, PlacingConstruction != null);

			if (Town != null && GameState.Buildings.TryGetValue(Town.TownCoreId, out Building townCoreBuilding))
			{
				float interfaceScale = Globals.InterfaceScale;
				var font = FontManager.Oculi.RenderFont;
				// The label width gets two interface-scale units of padding. The world top-centre
				// of the town core is then moved into UI space: subtract the camera's top-left,
				// multiply by the camera scale over the output scale, shift left by half the label
				// width and up by two scaled label heights, and round to whole pixels.
				var townCoreTopCenterPosition = TileBoundsHelper.GetTopCenteredPositionFromTileBounds(townCoreBuilding.Model.TileBounds);
				var labelTileSize = ImmediateCandideIconLabel.Measure(IconFlag.None, font, Town.GetLocalizedName());
				labelTileSize.X += interfaceScale * 2;

				Vector2 topLeft = Globals.Game.Camera.HitBox.TopLeft;
				Vector2 townLabelPosition = (townCoreTopCenterPosition - topLeft) * Globals.CameraScale / Globals.InterfaceOutputScale - new Vector2(labelTileSize.X / 2, labelTileSize.Y * interfaceScale * 2);
				townLabelPosition.Round();
				renderContext.Transform = new Transform(townLabelPosition, Vector2.Zero, Vector2.One);
				renderContext.Opacity = 1f;
				ImmediateCandideWindow.Draw(renderContext, labelTileSize.X, labelTileSize.Y, Vector2.Zero);
				ImmediateCandideWindow.Measure(renderContext, labelTileSize.X, labelTileSize.Y);

				IconData townIcon = IconDataBase.GetIconOrMissing(Town.IconId);
				ImmediateCandideIconLabel.Draw(renderContext, townIcon, IconFlag.Alone, font, Town.GetLocalizedName(), Color.White, new Vector2(0.5f));
				renderContext.Opacity = 1f;
			}

			// A hovered building outside the town gets a warning label placed with the same math
			// as the town label.
			if (_highlightedTarget.Building != null && _highlightedTarget.FaultyBuildingTownId)
			{
				float interfaceScale = Globals.InterfaceScale;
				var font = FontManager.Oculi.RenderFont;
				var targetTopCenterPosition = TileBoundsHelper.GetTopCenteredPositionFromTileBounds(_highlightedTarget.Building.Model.TileBounds);
				string targetString = StringDefinitions.GetString("Constructions_BuildingNotPartOfTown");
				var labelTileSize = ImmediateCandideTextLabel.Measure(font, targetString);
				labelTileSize.X += interfaceScale * 2;

				Vector2 topLeft = Globals.Game.Camera.HitBox.TopLeft;
				Vector2 townLabelPosition = (targetTopCenterPosition - topLeft) * Globals.CameraScale / Globals.InterfaceOutputScale - new Vector2(labelTileSize.X / 2, labelTileSize.Y * interfaceScale * 2);
				townLabelPosition.Round();
				renderContext.Transform = new Transform(townLabelPosition, Vector2.Zero, Vector2.One);
				renderContext.Opacity = 1f;
				ImmediateCandideWindow.Draw(renderContext, labelTileSize.X, labelTileSize.Y, Vector2.Zero);
				ImmediateCandideTextLabel.Draw(renderContext, font, targetString, Vector2.Zero, Color.White);
				renderContext.Opacity = 1f;
			}



			// With a controller and the UI hidden, a circle marks the screen-centre cursor.
			if (!Controller_ShowingUi && CandideUiSystem.ControllerEnabled)
			{
				renderContext.SpriteBatch.DrawCircle(Globals.CenterOfScreen, CandideUiSystem.Scale * 8, 16, Color.White, CandideUiSystem.Scale * 2);
			}
		}

		public override void DrawCursor(SpriteBatch batch)
		{
			if (Globals.HardwareCursor)
			{
				return;
			}
			// Skipped with a hardware cursor. The plain pointer is shown over the UI or when
			// nothing is placed.
			if (IsMouseOverGui || Instance.ConstructingHandler.PlacingConstruction == null)
			{
				InputManager.CursorPointerSprite.Draw(batch, InputManager.MouseWindowPosition, 0, Globals.MouseScale, 1);
			}
			else
			{
				if (ConstructingHandler.Primary.Down())
				{
					// Each frame the rotation eases 30% of the way toward -π/8 while primary is
					// held, and back toward 0 otherwise. For example, starting from 0 it reaches
					// about -0.118 rad after one frame.
					InputManager.CursorRotation -= (InputManager.CursorRotation - -MathF.PI / 8) * .3f;
				}
				else
				{
					InputManager.CursorRotation -= (InputManager.CursorRotation - 0) * .3f;
				}

				InputManager.ConstructionModeCursorSpriteSheet.DrawRotation(batch, InputManager.MouseWindowPosition + Vector2.One * 14 * Globals.MouseScale * 2, Instance.ConstructingHandler.PlacingConstruction?.CursorIconFrame ?? 0, InputManager.CursorRotation, Vector2.One * 16, Globals.MouseScale * 2);
			}
		}
	}
}

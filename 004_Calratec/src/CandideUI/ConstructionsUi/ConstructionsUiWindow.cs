/*
 * Runs the construction-mode window: a tabbed options control plus three companion windows for the
 * description tooltip, placement info over the map and sub-option hotkeys. Tab changes swap the
 * background frame, and picking an option sets or clears the selection in ConstructionModeManager.
 * OnWindowShown subscribes to selection changes and opens the companion windows on the same
 * Desktop, and OnWindowClosed unsubscribes and closes them, so the two must stay paired. Each
 * Update places and shows those windows depending on whether a construction is being placed.
 */
using System;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.Tooltip;
using Calratec.CandideUI.Windows;
using Calratec.Graphics;
using Calratec.Input;
using Calratec.PlayerMode.Construction;
using Calratec.Sound;
using ObteRa.Toolkit;
using static DorleZa.Shared.Content;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using FontStashSharp.RichText;
using Microsoft.Xna.Framework;
using Shared.Data;
using Shared.Models.Construction;
using Shared.Text;

namespace Calratec.CandideUI.ConstructionsUi;

public class ConstructionsUiWindow : CalratecExtendedCustomGraphicsWindow
{
    /// <summary>
    /// Frames are 424 by 164 pixels; the tab handler uses the tab index as the frame number.
    /// </summary>
    private static readonly SpriteSheet BgSheet =
        Content.SpriteSheet("media/interface/new_ui_parts/ui_construction", 424, 164);

    private readonly ConstructionDescriptionWindow _descriptionWindow;
    private readonly ConstructionsOptionsControl _control;
    private readonly ConstructionPlacementInfoTooltipWindow _extraWindow;
    private readonly SubConstructionsWindow _subConstructionsWindow;
    private string _prevHoveredId;

    public ConstructionsUiWindow() : base(new CustomBackgroundArgs
    {
        Frame = 0,
        SpriteSheet = BgSheet,
        TopLeftPixelOffset = new Point(1, 17),
        BottomRightPixelOffset = new Point(1, 1),
    })
    {
        _descriptionWindow = new ConstructionDescriptionWindow
        {
            VerticalAlignment = VerticalAlignment.Bottom,
            MaxWidth = 250,
        };

        _extraWindow = new ConstructionPlacementInfoTooltipWindow(WindowGraphics.None)
        {
            MaxWidth = 200
        };
        
        _subConstructionsWindow = new SubConstructionsWindow
        {
            MaxWidth = 200,
            Visible = false,
            SkipFirstVisibleFrame = true,
        };

        _control = new ConstructionsOptionsControl
        {
            Width = 413,
            Height = 136,
            Left_Pixels = 5,
            Top_Pixels = 5,
        };

        _control.TabChanged += (_, i) =>
        {
            SoundPlayer.PlayEventOneShot("event:/interface/navigate");

            BackgroundFrame = i;
        };
        _control.ConstructionWasSelected += (_, construction) =>
        {
            // Check for unselect
            if (construction == null)
            {
                // A null choice clears the selection and plays no sound.
                ConstructionModeManager.Instance.SetSelectedConstruction(null);
                return;
            }

            SoundPlayer.PlayEventOneShot("event:/interface/navigate");

            // actual select
            ConstructionModeManager.Instance.SetSelectedConstruction(construction.Id);
        };

        Panel.AddChild(new TutorialQuestionButton(Tutorial.Tutorials.ConstructionUi)
        {
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Top,
            Margin = new CandideThickness(right: 16)
        });

        SetChild(_control);
    }

    public void SetState(bool hasTown, bool availableConstructionsHasChanged)
    {
        _control.SetState(hasTown, availableConstructionsHasChanged);
    }

    protected override void OnWindowClosed()
    {
        SoundPlayer.PlayEventOneShot("event:/interface/close_window");

        // Matches the subscription in OnWindowShown, so reopening the window does not add a second
        // handler.
        ConstructionModeManager.Instance.ConstructingHandler.SelectedConstructionChanged -=
            InstanceOnSelectedConstructionChanged;
        // The companion windows live on the Desktop separately, so they must be closed along with
        // this one.
        _descriptionWindow?.Close();
        _extraWindow?.Close();
        _subConstructionsWindow.Close();
        base.OnWindowClosed();
    }

    protected override void OnWindowShown()
    {
        ConstructionModeManager.Instance.ConstructingHandler.SelectedConstructionChanged +=
            InstanceOnSelectedConstructionChanged;
        base.OnWindowShown();
        _descriptionWindow.Show(Desktop);
        // Outside controller mode the description stays hidden until a hover or a selection shows
        // it.
        if (!CandideUiSystem.ControllerEnabled)
        {
            _descriptionWindow.Visible = false;
        }

        _extraWindow.Show(Desktop);
        _subConstructionsWindow.Show(Desktop);
        SetExtraWindowVisible(false);
    }

    private void InstanceOnSelectedConstructionChanged(object sender, PlacingConstruction e)
    {
        if (e == null)
        {
            _descriptionWindow.Visible = false;
            return;
        }

        _descriptionWindow.SetConstruction(e.ConstructionId);
        _descriptionWindow.Visible = true;
    }

    private void SetExtraWindowVisible(bool visible)
    {
        // The placement info stays hidden while the mouse is over GUI, whatever is requested.
        _extraWindow.Visible = !ConstructionModeManager.Instance.IsMouseOverGui && visible;
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);

        // When nothing is being placed, only the hover tooltip can show.
        if (ConstructionModeManager.PlacingConstruction == null)
        {
            SetExtraWindowVisible(false);
            _subConstructionsWindow.Visible = false;
            if (_control.HoveredConstruction != null)
            {
                ShowTooltip(_control.HoveredConstruction, _control.HasTown);
            }
            else
            {
                HideTooltip();
            }

            return;
        }
        else
        {
            var shape = ConstructionDataBase.GetConstructionOrMissing(ConstructionModeManager.PlacingConstruction.ConstructionId)
                .Type;
            // Only Grid and Single constructions get the placement info window.
            var show = shape == ConstructionType.Grid || shape == ConstructionType.Single;
            if (show)
            {
                // Moves the main area's tile bounds to the placing top-left tile, takes their
                // centre, and converts it to screen pixels relative to the camera's top-left using
                // CameraScale over InterfaceOutputScale.
                var rectangle = ConstructionModeManager.PlacingConstruction.SpaceInfo.GetMainArea.TileBounds;
                var constructionPosition = ConstructionModeManager.Instance.ConstructingHandler.PlacingTopLeftTile;
                rectangle.X = constructionPosition.X;
                rectangle.Y = constructionPosition.Y;
                var v1 = TileBoundsHelper.GetCenteredPositionFromTileBounds(rectangle);
                var camera = Globals.Game.Camera;
                var v2 = camera.HitBox.TopLeft;
                var tileToCameraSpace = v1 - v2;
                Vector2 tileToScreenSpace = tileToCameraSpace * Globals.CameraScale / Globals.InterfaceOutputScale;
                // Centres the window horizontally above the area with a UI-scaled 70-pixel gap: a
                // point at (400, 300) with a 200 by 100 window at scale 1 gives Left 300 and Top
                // 130.
                _extraWindow.Left = (int)(tileToScreenSpace.X - _extraWindow.InteractionBounds.Width / 2f);
                _extraWindow.Top = (int)(tileToScreenSpace.Y -
                                         _extraWindow.InteractionBounds.Height - 70 * CandideUiSystem.Scale);
                SetExtraWindowVisible(true);
            }
            else
            {
                SetExtraWindowVisible(false);
            }

            // A hovered option that differs from the one being placed takes precedence; otherwise
            // the placed one is described.
            if (_control.HoveredConstruction != null && ConstructionModeManager.PlacingConstruction.ConstructionId !=
                _control.HoveredConstruction)
            {
                ShowTooltip(_control.HoveredConstruction, _control.HasTown);
            }
            else
            {
                ShowTooltip(ConstructionModeManager.PlacingConstruction.ConstructionId, _control.HasTown);
            }

            var subConstruction = ConstructionModeManager.PlacingConstruction.SubSelectedConstruction;
            if (subConstruction != null)
            {
                // The sub window is placed against this window's right edge and aligned with its
                // top.
                if (Desktop != null)
                {
                    _subConstructionsWindow.SetSubConstruction(subConstruction);
                    _subConstructionsWindow.Visible = true;
                    var screenPos = CalculateScreenPosition();
                    _subConstructionsWindow.Left = (int)(screenPos.X + InteractionBounds.Width);
                    _subConstructionsWindow.Top = (int)screenPos.Y;
                }
            }
            else
            {
                _subConstructionsWindow.Visible = false;
            }
        }
    }

    /// <summary>
    /// Update calls this every frame, so the description is rebuilt only when the id differs from
    /// the last one shown; only the id is compared, not hasTown.
    /// </summary>
    public void ShowTooltip(string constructionId, bool hasTown)
    {
        if (_prevHoveredId == constructionId) return;

        var model = ConstructionDataBase.GetConstructionOrMissing(constructionId);
        // Buildable when a town exists or the construction does not need one.
        var canBuild = hasTown || !model.RequiresTown;
        var children = new CandideVerticalStackPanel
        {
            Padding = new CandideThickness(3)
        };
        foreach (var child in CandideTooltipHelper.BuildConstructionTooltip(model, canBuild))
        {
            children.AddChild(child);
        }

        // Unbuildable options get a separator and a warning that names the construction with id
        // town_core:0.
        if (!canBuild)
        {
            children.AddChild(new CandideHorizontalSeparator
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Margin = new CandideThickness(0, 12, 0, 12),
            });

            var town = ConstructionDataBase.GetConstructionOrMissing("town_core:0");
            children.AddChild(new CandideTextLabel
            {
                Wrap = true,
                Text = StringDefinitions.GetFormatString("Buildings_Proximity_Building",
                    town.Name.GetTranslation()),
                TextColor = StyleHelper.TextWarningColor,
                TextAlign = TextHorizontalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Stretch
            });
        }

        _prevHoveredId = constructionId;
        _descriptionWindow.SetChild(children);
        _descriptionWindow.UpdateArrange();
        _descriptionWindow.UpdatePos();
        _descriptionWindow.Visible = true;
    }

    /// <summary>
    /// Clearing the cached id makes the next ShowTooltip rebuild, even for the same construction.
    /// </summary>
    public void HideTooltip()
    {
        _descriptionWindow.Visible = false;
        _prevHoveredId = null;
    }
}

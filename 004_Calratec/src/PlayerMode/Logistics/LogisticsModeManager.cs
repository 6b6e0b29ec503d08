/*
 * Runs the logistics mode, in which the player drags arrows from a building's output button to
 * another building's input button to create, move or remove connections between buildings of one
 * town. DrawInWorldUi draws the connections, the arrow being dragged and the input/output buttons,
 * and it records which button or connection is under the cursor. Update reads that hover state on
 * the next frame to start or finish a drag, so input handling depends on the draw pass having run
 * first. Connection changes go through LogisticsService and LogisticsManager, and DrawUI adds a
 * tooltip naming the hovered building. Entering requires Town to be set; otherwise the mode exits
 * at once.
 */
using Calratec.CandideUI.Windows;
using Calratec.CandideUI.Tooltip;
using Calratec.CandideUI.ImmediateUi;
using Calratec.CalratecUI;
using Calratec.CalratecUI.Windows;
using Calratec.Database;
using Calratec.Graphics;
using Calratec.Graphics.Fonts;
using Calratec.Input;
using Calratec.Sound;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Services;
using Calratec.PlayerMode.Construction;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using FontStashSharp;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObteRa.Models.Logistics;
using ObteRa.Models.Town;
using ObteRa.Toolkit;
using Shared;
using Shared.Data;
using Shared.Text;
using System;
using Calratec.CandideUI;

namespace Calratec.PlayerMode.Logistics;

public class LogisticsModeManager : AbstractModeManager
{
  /// <summary>
  /// Shared single instance of the mode.
  /// </summary>
  public static readonly LogisticsModeManager Instance = new LogisticsModeManager();

  public override CandideDesktop CalratecDesktop {get;set;} = new LogisticsDesktop();

  /// <summary>
  /// Sheet of 32x32 frames for the buttons. Output buttons use frames 0 (idle), 1 (hovered) and 2
  /// (source of the current drag). Input buttons use frames 4 (idle) and 5 (hovered).
  /// </summary>
  private static readonly SpriteSheet IoButtonSheet = DorleZa.Shared.Content.SpriteSheet("media/interface/io_buttons", 32, 32);

  /// <summary>
  /// The town whose buildings and outgoing connections are shown. It must be set before OnEntering
  /// runs.
  /// </summary>
  public TownModel Town;

  /// <summary>
  /// Non-null while an arrow is being dragged. It holds the source building and, when an existing
  /// connection was picked up, that connection's id in ExisitingGuid.
  /// </summary>
  private EditingConnection? _editingConnection;

  /// <summary>
  /// Hover results written during DrawInWorldUi and read by Update, DrawUI and the next draw pass.
  /// The Pos fields keep the world position of the hovered button for placing tooltips.
  /// </summary>
  private Guid? _hoveredConnection;
  private Guid? _hoveredBuildingInput;
  private Vector2? _hoveredBuildingInputPos;
  private Guid? _hoveredBuildingOutput;
  private Vector2? _hoveredBuildingOutputPos;

  /// <summary>
  /// Total seconds spent in Update, used to scroll the moving arrows along each line.
  /// </summary>
  private float _timer;

  /// <summary>
  /// With a controller the cursor is the camera centre, so a world position and a screen-centre
  /// position are used in place of the mouse.
  /// </summary>
  private static Vector2 CursorWorldPos => CandideUiSystem.ControllerEnabled ? Globals.Game.Camera.PositionCenter : InputManager.MousePosition;
  private static Vector2 CursorWindowPos => CandideUiSystem.ControllerEnabled ? Globals.CenterOfScreen : InputManager.MouseWindowPosition;

  public override void OnEntering()
  {
    // Clears drag state and all hover state so nothing from a previous session carries over.
    CandideExtendedInteractionsHandler.ResetDraggedContent();

    if (Town == null)
    {
      WarningHelper.Warning("Town is null");
      Exit();
      return;
    }

    SoundPlayer.PlayEventOneShot("event:/interface/ui_logistics_mode_enter");

    CandideUiSystem.SetDesktop(CalratecDesktop);

    _editingConnection = null;
    _hoveredBuildingInput = null;
    _hoveredBuildingOutput = null;
    _hoveredBuildingInputPos = null;
    _hoveredBuildingOutputPos = null;
    _hoveredConnection = null;

    // The flag stays set while in this mode and is cleared in OnLeaving and after a successful
    // connection dialog.
    ControllerUiInputSystem.DisableUiTemporarily = true;
  }

  /// <summary>
  /// Clears the desktop before handing control back to BigModeManager.
  /// </summary>
  public void Exit()
  {
    CandideUiSystem.SetDesktop(null);
    BigModeManager.Instance.Exit();
  }

  public override void Update(GameTime gameTime)
  {
    // Cancel is only handled when no modal window is open and no element has input focus, so
    // closing a dialog or text field does not also leave the mode.
    if ((Keybinds.CancelAction.Pressed() || Keybinds.UiClose.Pressed()) && !CandideModalWindow.ModalAlreadyExists(CalratecDesktop) && CandideUiSystem.InputFocusableElement == null)
    {
      // Cancel steps back one level at a time: first it drops the current drag, then with a
      // controller it returns to construction with no sub-mode, and otherwise it leaves logistics
      // mode.
      if (_editingConnection != null) // Close window if open
      {
        _editingConnection = null;
        return;
      }

      if (CandideUiSystem.ControllerEnabled) // Switch to build mode if controller
      {
        CandideTooltipWindow.Instance.SkipOneFrame = true;
        ConstructionContext.SetSubMode(SubMode.None);
        return;
      }

      Exit();
      return;
    }

    _timer += (float)gameTime.ElapsedGameTime.TotalSeconds;

    // While the cursor is over GUI, no drag starts or ends; _timer still advances, so the arrows
    // keep moving.
    if (IsMouseOverGui)
    {
      return;
    }

    if (_editingConnection == null)
    {
      // A drag starts only while an output button is hovered, which is recorded by DrawIoButtons
      // in the previous draw pass.
      if (_hoveredBuildingOutput != null && Keybinds.UiPrimary.Down() && GameState.TryGetBuilding(_hoveredBuildingOutput.Value, out Building sourceBuilding))
      {
        _editingConnection = new EditingConnection {SourceBuilding = sourceBuilding};
        SoundPlayer.PlayEventOneShot("event:/interface/holder_pickup");
      }
    }
    else
    {
      if (Keybinds.UiPrimary.Up())
      {
        // Dropping on the source's own input is treated like dropping on empty ground and takes
        // the else branch.
        if (_hoveredBuildingInput != null && _hoveredBuildingInput.Value != _editingConnection.Value.SourceBuilding.Model.Id)
        {
          var destinationBuildingId = _hoveredBuildingInput.Value;
          var noDuplicateConnection = true;
          // Every connection in the game is scanned for one with the same source and destination.
          // Dropping a picked-up connection back on its current destination finds itself, so
          // nothing is sent and the connection stays.
          foreach (var connection in GameState.Connections.Values)
          {
            if (connection.SourceBuildingId == _editingConnection.Value.SourceBuilding.Model.Id
                && (connection.DestinationBuildingId == destinationBuildingId))
            {
              noDuplicateConnection = false;
              break;
            }
          }

          if (noDuplicateConnection)
          {
            // Moving an existing connection removes the old one before the new one is requested.
            if (_editingConnection.Value.ExisitingGuid != null)
            {
              LogisticsService.Send_LogisticsRemoveConnection(_editingConnection.Value.ExisitingGuid.Value);
            }

            SoundPlayer.PlayEventOneShot("event:/interface/holder_drop");
            // When TryCreateNewConnection returns true, UI input is re-enabled; the callback
            // passed in sets the disable flag again.
            if (LogisticsManager.TryCreateNewConnection(CalratecDesktop, _editingConnection.Value.SourceBuilding.Model.Id, destinationBuildingId, () =>
            {
              ControllerUiInputSystem.DisableUiTemporarily = true;
            })) ControllerUiInputSystem.DisableUiTemporarily = false;
          }
          _editingConnection = null;
        }
        else
        {
          // Releasing anywhere other than a valid input deletes the connection that was picked up.
          // A new drag that was never saved is simply dropped.
          if (_editingConnection != null && _editingConnection.Value.ExisitingGuid != null)
          {
            var id = _editingConnection.Value.ExisitingGuid.Value;
            LogisticsService.Send_LogisticsRemoveConnection(id);
          }
          _editingConnection = null;
        }
      }
    }
  }
  
  public override void DrawInWorldUi(SpriteBatch batch)
  {
    // Reset before the line loop so DrawAnimatedLine can claim the first hovered line of this
    // frame.
    _hoveredConnection = null;
    foreach (var connectionModel in GameState.Connections.Values)
    {
      if (GameState.TryGetBuilding(connectionModel.SourceBuildingId, out Building sourceBuilding))
      {
        // Only connections whose source building belongs to this town are drawn; the destination
        // may be in any town.
        if (sourceBuilding.Model.TownId != null && sourceBuilding.Model.TownId == Town.Id)
        {
          if (GameState.TryGetBuilding(connectionModel.DestinationBuildingId, out Building destinationBuilding))
          {
            // The connection's position in the source's output list, used for the hover label. It
            // is null if the id is not in that list.
            int? outputIndex = sourceBuilding.Model.OutputConnectionIds.IndexOf(connectionModel.Id);
            if (outputIndex == -1) outputIndex = null;
            
            var pos1 = TileBoundsHelper.GetCenteredPositionFromTileBounds(sourceBuilding.Model.TileBounds);
            var pos2 = TileBoundsHelper.GetCenteredPositionFromTileBounds(destinationBuilding.Model.TileBounds);
            // A wider black pass at scale 4 drawn first forms an outline under the coloured pass
            // at the default scale of 2.
            DrawAnimatedLine(batch, GetPos(pos1, true), GetPos(pos2, false), connectionModel, outputIndex, 4f, Color.Black);
            DrawAnimatedLine(batch, GetPos(pos1, true), GetPos(pos2, false), connectionModel, outputIndex);
          }
        }
      }
    }

    if (_editingConnection != null)
    {
      var actualTargetPos = CursorWorldPos;
      var arrowColor = StyleHelper.TextBlueColor;
      // Over a valid input button of another building, the arrow snaps to that input and turns
      // green. Otherwise it follows the cursor in blue.
      if (_hoveredBuildingInput is {} destinationBuildingId1 && destinationBuildingId1 != _editingConnection.Value.SourceBuilding.Model.Id && GameState.Buildings.TryGetValue(destinationBuildingId1, out var destinationBuilding1))
      {
        actualTargetPos = GetPos(TileBoundsHelper.GetCenteredPositionFromTileBounds(destinationBuilding1.Model.TileBounds), false);
        arrowColor = StyleHelper.TextGreenColor;
      }
      DrawAnimatedLine(batch, GetPos(TileBoundsHelper.GetCenteredPositionFromTileBounds(_editingConnection.Value.SourceBuilding.Model.TileBounds), true), actualTargetPos, null, null, 4f, Color.Black);
      DrawAnimatedLine(batch, GetPos(TileBoundsHelper.GetCenteredPositionFromTileBounds(_editingConnection.Value.SourceBuilding.Model.TileBounds), true), actualTargetPos, null, null, arrowColor:arrowColor);
    }

    // Buttons are drawn after the lines, so button hover is tested once _hoveredConnection is
    // known for this frame.
    foreach (var (_, building) in GameState.Buildings)
    {
      if (building.Model.TownId != null && building.Model.TownId == Town.Id)
      {
        var centerPos = TileBoundsHelper.GetCenteredPositionFromTileBounds(building.Model.TileBounds);
        DrawIoButtons(batch, centerPos, building);
      }
    }
  }

  /// <summary>
  /// Output buttons sit 12 units right of the building centre and inputs 8 units left. For example,
  /// centre (100,50) gives output (112,50) and input (92,50).
  /// </summary>
  private static Vector2 GetPos(Vector2 centerPos, bool isOutput)
  {
    return isOutput ? centerPos + new Vector2(12, 0) : centerPos + new Vector2(-8, 0);
  }

  /// <summary>
  /// Tests and updates hover for one building's buttons, then draws them. Within this method,
  /// effectiveRadiusInputLibrary is the output hover radius and effectiveRadiusInput the input
  /// hover radius. The two Output-named values are the draw scales of the output and input sprites.
  /// </summary>
  private void DrawIoButtons(SpriteBatch batch, Vector2 centerPos, Building building)
  {
    var effectiveRadiusInput = 8f;
    var effectiveRadiusOutput = 0.6f;
    var effectiveRadiusInputLibrary = 8f;
    var effectiveRadiusOutputLibrary = 0.6f;

    // Both positions are divided by tile size so the world cursor can be compared with tile
    // bounds.
    var hoveringSelectableBuilding = building.Model.TileBounds.Contains(CursorWorldPos / SharedGlobals.TileSize);

    if (hoveringSelectableBuilding && _hoveredConnection == null)
    {
      if (_editingConnection == null) // If you're not creating a new connection, put a lot of weight on hovering output
      {
        effectiveRadiusInputLibrary *= 1.5f;
        effectiveRadiusOutputLibrary *= 1.5f;
      }
      else if (_editingConnection.Value.SourceBuilding.Model.Id != building.Model.Id)
      {
        effectiveRadiusInput *= 1.5f;
        effectiveRadiusOutput *= 1.5f;
      }
    }

    var outputPos = GetPos(centerPos, true);
    var inputPos = GetPos(centerPos, false);
    // Output hover is only possible when no drag is active. Output wins over input when both are
    // in range, because hoveringInput requires !hoveringOutput.
    var hoveringOutput = hoveringSelectableBuilding && building.Model.Output != null && _editingConnection == null && (outputPos - CursorWorldPos).LengthSquared() < effectiveRadiusInputLibrary * effectiveRadiusInputLibrary;
    var hoveringInput = hoveringSelectableBuilding && !hoveringOutput && building.Model.Input != null && (inputPos - CursorWorldPos).LengthSquared() < effectiveRadiusInput * effectiveRadiusInput;

    // Store changes to hover stuff during this loop
    if (building.Model.Output != null && _editingConnection == null)
    {
      // A hover entry is cleared only by the building that owns it, so another building leaving
      // hover does not erase it.
      if (_hoveredBuildingOutput is {} guid && guid == building.Model.Id)
      {
        if (!hoveringOutput)
        {
          _hoveredBuildingOutput = null;
          _hoveredBuildingOutputPos = null;
        }
      }
      else
      {
        if (hoveringOutput)
        {
          _hoveredBuildingOutput = building.Model.Id;
          _hoveredBuildingOutputPos = outputPos;
        }
      }
    }
    
    if (building.Model.Input != null)
    {
      if (_hoveredBuildingInput is {} guid && guid == building.Model.Id)
      {
        if (!hoveringInput)
        {
          _hoveredBuildingInput = null;
          _hoveredBuildingInputPos = null;
        }
      }
      else
      {
        if (hoveringInput)
        {
          _hoveredBuildingInput = building.Model.Id;
          _hoveredBuildingInputPos = inputPos;
        }
      }
    }
    
    // Actual drawing of the buttons
    if (building.Model.Output != null)
    {
      IoButtonSheet.DrawCentered(batch, outputPos,(_editingConnection != null && _editingConnection.Value.SourceBuilding.Model.Id == building.Model.Id) ? 2 : (hoveringOutput ? 1 : 0), Color.White, effectiveRadiusOutputLibrary);
    }
    
    if (building.Model.Input != null)
    {
      IoButtonSheet.DrawCentered(batch, inputPos, hoveringInput? 5 : 4 , Color.White, effectiveRadiusOutput);
    }
  }

  /// <summary>
  /// Draws an arrow from start to end and, for real connections, handles hover detection, the index
  /// label and click-to-edit. When connectionModel is null (the dragged arrow), hover is never
  /// recorded.
  /// </summary>
  private void DrawAnimatedLine(SpriteBatch batch, Vector2 start, Vector2 end, LogisticsConnectionModel? connectionModel, int? connectionIndex, float scale=2f, Color? arrowColor = null)
  {
    // The connection being dragged is hidden so only the dragged arrow shows.
    if (connectionModel != null && _editingConnection != null && connectionModel.Id == _editingConnection.Value.ExisitingGuid)
    {
      return; // Don't draw connections that you're already editing
    }
    
    var vector = end - start;

    var radius = 6;

    var angleToAim = (float)Math.Atan2(vector.Y, vector.X);

    var distance = vector.Length();
    // Start and end at the same point give no direction, so nothing is drawn.
    if (distance == 0) return;
    
    var normalized = Vector2.Normalize(vector);
    var normal = normalized.ToNormalDirection();
    // This is the perpendicular distance from the line and the position along it. A cursor counts
    // as on the line when it is within 6 units sideways and between start and end. For a 100-unit
    // line, (50,4) from start hits and (110,0) misses.
    var distanceToCursor = Math.Abs(Vector2.Dot(CursorWorldPos - start, normal));
    var distanceAlongCursor = Vector2.Dot(CursorWorldPos - start, normalized);

    var hovered = false;
    if (_hoveredConnection == null) // Only look if no other line is hovered yet
    {
      // Lines lose hover to any hovered button and are ignored during a drag.
      hovered = !IsMouseOverGui && _hoveredBuildingInput == null && _hoveredBuildingOutput == null && _editingConnection == null && (distanceToCursor < radius) && distanceAlongCursor >= 0 && distanceAlongCursor <= distance;
      if (hovered)
      {
        _hoveredConnection = connectionModel?.Id;
      }
    }
    else
    {
      if (_hoveredConnection == connectionModel?.Id)
      {
        hovered = true;
      }
    }

    // Bottom arrow
    var arrowCol = arrowColor ?? (hovered ? StyleHelper.TextNormalColor : StyleHelper.TextYellowColor);
    
    // Each arrowhead is two 6-unit strokes at plus and minus 135 degrees from the line direction,
    // which meet at the tip.
    var angleA = (float)(Math.PI / 2 + Math.PI / 4) + angleToAim;
    var angleB = (float)(-(Math.PI / 2 + Math.PI / 4)) + angleToAim;
    PrimitiveRenderer.DrawLine(batch, end - (angleA.AngleToVector() * scale / 2f), radius, angleA, arrowCol, scale: scale);
    PrimitiveRenderer.DrawLine(batch, end - (angleB.AngleToVector() * scale / 2f), radius, angleB, arrowCol, scale: scale);
    
    // Moving arrows
    var arrowSpacing = radius * 3f;
    var animationSpeed = 30;
    for (var step = arrowSpacing; step < distance; step += arrowSpacing)
    {
      // The phase is (_timer*30) mod 18, so the arrows move toward end and wrap every 0.6 seconds.
      // At _timer=1 the phase is 12, and the first arrow sits 18-12=6 units before end. A 50-unit
      // line has steps 18 and 36, which gives two moving arrows besides the fixed one.
      var arrowPos = end - normalized * (step - _timer * animationSpeed % arrowSpacing); // Move the designated step distance away from the end along the direction of the line.
      
      PrimitiveRenderer.DrawLine(batch, arrowPos - (angleA.AngleToVector() * scale / 2f), radius, angleA, arrowCol, scale: scale);
      PrimitiveRenderer.DrawLine(batch, arrowPos - (angleB.AngleToVector() * scale / 2f), radius, angleB, arrowCol, scale: scale);
    }
    
    // Index of the connection if output
    if (connectionIndex != null && hovered)
    {
      var font = FontManager.OculiOutline.FontProvider.GetRenderFont(8);
      var outlineSize = new Vector2(0.2f);

      var offset = (end - start);
      offset.Normalize();
      var letterPos = (start + end) / 2f;
      // Shown one-based, so the first output connection reads "1".
      var text = (connectionIndex + 1).ToString()!;
      
      var col = Color.Black;
      // The outline is made by repeated black copies offset diagonally, with more copies at larger
      // interface scales, before the white text is drawn on top.
      for (var i = 0; i < Globals.InterfaceScale * 2; i++)
      {
        font.DrawText(batch,text, letterPos+new Vector2(i) * outlineSize / 1.75f, col, scale: outlineSize);
      }
      font.DrawText(batch, text, letterPos, Color.White, scale: outlineSize);
    }
    
    // Start editing connection
    if (hovered && connectionModel != null)
    {
      // Pressing on a hovered line hands the connection to LogisticsManager.TryEditConnection,
      // with the same re-enable and callback handling as for creation.
      if (Keybinds.UiPrimary.Down() && GameState.TryGetBuilding(connectionModel.SourceBuildingId, out Building building))
      {
        if (LogisticsManager.TryEditConnection(CalratecDesktop, connectionModel.Id, () =>
            {
              ControllerUiInputSystem.DisableUiTemporarily = true;
            })) ControllerUiInputSystem.DisableUiTemporarily = false;
        
        SoundPlayer.PlayEventOneShot("event:/interface/holder_pickup");
      }
    }
  }

  public override void DrawUI(UiRenderContext renderContext)
  {
    // The output tooltip takes priority. During a drag, the tooltip stays on the source's output
    // button.
    if (_hoveredBuildingOutput is {} hoveredOutputBuildingId && GameState.TryGetBuilding(hoveredOutputBuildingId, out Building hoveredOutputBuilding))
    {
      DrawTooltip(renderContext, hoveredOutputBuilding, true, _hoveredBuildingOutputPos);
    }
    else if (_editingConnection is {} editingConnection)
    {
      var pos = GetPos(TileBoundsHelper.GetCenteredPositionFromTileBounds(_editingConnection.Value.SourceBuilding.Model.TileBounds), true);
      DrawTooltip(renderContext, _editingConnection.Value.SourceBuilding, true, pos);
    }

    // The input tooltip is separate, so input and output tooltips can show at once.
    if (_hoveredBuildingInput is {} hoveredInputBuildingId && GameState.TryGetBuilding(hoveredInputBuildingId, out Building hoveredInputBuilding))
    {
      DrawTooltip(renderContext, hoveredInputBuilding, false, _hoveredBuildingInputPos);
    }

    if (CandideUiSystem.ControllerEnabled)
    {
      // With a controller, a circle at the screen centre marks the cursor.
      renderContext.SpriteBatch.DrawCircle(Globals.CenterOfScreen, CandideUiSystem.Scale * 8, 16, Color.White, CandideUiSystem.Scale * 2);
    }
  }

  public void DrawTooltip(UiRenderContext renderContext, Building hoveredBuilding, bool isOutput, Vector2? pos)
  {
    if (IsMouseOverGui)
    {
      return;
    }

    var buildingConstruction = ConstructionDataBase.GetConstructionOrMissing(hoveredBuilding.Model.ConstructionId);
    var icon = IconDataBase.GetIconOrMissing(buildingConstruction.IconId);
    var font = FontManager.Oculi.RenderFont;
    var size = ImmediateCandideIconLabel.Measure(IconFlag.None, font, buildingConstruction.Name.GetTranslation());
    // The height is doubled plus a margin so the Input/Output line fits below the name.
    size.Y *= 2.1f;

    var cameraMatrix = Globals.Game.Camera.GetMatrix();
    // With no anchor, the tooltip sits just below-right of the cursor. Otherwise the world anchor
    // is moved to screen space by the camera matrix, then placed 24 scaled units right and above
    // by 22 scaled units plus the tooltip height.
    var origin = pos==null ? CursorWindowPos + new Vector2(12) * CandideUiSystem.Scale : pos.Value.Transform(ref cameraMatrix) - new Vector2((-24 * CandideUiSystem.Scale), MathF.Ceiling(22 * CandideUiSystem.Scale + size.Y));

    renderContext.Transform = new Transform(origin, Vector2.Zero, Vector2.One);
    ImmediateCandideWindow.Draw(renderContext, size.X, size.Y, Vector2.Zero);
    ImmediateCandideIconLabel.Draw(renderContext, icon, IconFlag.MirrorX, font, buildingConstruction.Name.GetTranslation(), StyleHelper.TextNormalColor, new Vector2(0.5f));

    // The second line is offset by half the box height, relative to the window origin.
    var inOutTransform = new Transform(new Vector2(0, size.Y / 2f), Vector2.Zero, Vector2.One);
    renderContext.Transform.AddTransform(ref inOutTransform);
    ImmediateCandideTextLabel.Draw(renderContext, font, isOutput ? StringDefinitions.GetString("Buildings_Output") : StringDefinitions.GetString("Buildings_Input"), Vector2.Zero, isOutput ? StyleHelper.TextBlueColor : StyleHelper.TextGreenColor);

  }

  public override void OnLeaving()
  {
    // Restores controller UI input and closes any windows left open on the logistics desktop.
    ControllerUiInputSystem.DisableUiTemporarily = false;
    CalratecDesktop.CloseAll();
  }
}

/*
 * Draws one trade route on the trading post map as a line of chevrons moving from start to end,
 * with a citizen icon travelling along it for two route statuses. Update must run before
 * InternalDraw. It advances the route timer, transforms the endpoints into window space, caches
 * angle, length, unit vector and line thickness, and tests whether the mouse is near the line.
 * InternalDraw uses those cached values and picks a color from IsHighlighted and hover state. It
 * also adds the route id to TradingPostWindow.HoveredTradeRouteIds, the shared set that Update
 * reads to draw related lines highlighted.
 */
using System;
using Calratec.Database;
using Calratec.Graphics;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using ObteRa.SimulationModels;
using Microsoft.Xna.Framework;
using Calratec.CalratecUI;
using Calratec.CalratecUI.TradingPost;

namespace Calratec.CandideUI.TradingPost.Components;

public class UiTradeRouteLine : CandideUiElement
{
    private readonly TradingPostMapUserControl _mapUserControl;
    private readonly Guid _tradeRouteId;
    public Vector2 StartPosition;
    public Vector2 EndPosition;
    /// <summary>
    /// Seconds accumulated by Update; the owner sets it, and it is divided by
    /// CurrentTradeRouteRouteTime to place the carrier icon.
    /// </summary>
    public float CurrentTradeRouteTimer;
    public float CurrentTradeRouteRouteTime;
    public TradeRouteStatus CurrentTradeRouteStatus;

    /// <summary>
    /// Set by the owner; when false the line is drawn in the disabled color and never registers as
    /// hovered.
    /// </summary>
    public bool IsHighlighted;
    
    private bool _isHovered;
    private bool _drawHighlighted;

    private float _angle;
    private Vector2 _end;

    private float _arrowLength;
    private int _scale;
    private Vector2 _start;
    private Vector2 _unitVector;
    private float _length;

    public UiTradeRouteLine(TradingPostMapUserControl mapUserControl, Guid tradeRouteId)
    {
        _mapUserControl = mapUserControl;
        _tradeRouteId = tradeRouteId;
    }

    public override void Update(GameTime gameTime)
    {
        CurrentTradeRouteTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;

        var startToEnd = EndPosition - StartPosition;
        _start = Transform.Apply(StartPosition);
        _end = Transform.Apply(EndPosition);
        // Line thickness in pixels, twice the UI scale; chevron strokes are 6 × UI scale long.
        _scale = CandideUiSystem.Scale * 2;
        _arrowLength = 6 * CandideUiSystem.Scale;

        // Angle and length are taken from the untransformed positions, while _start and _end are
        // the transformed ones.
        _angle = (float)Math.Atan2(startToEnd.Y, startToEnd.X);
        _length = startToEnd.Length();
        // With both points equal there is no direction to normalize, so the method stops here and
        // the hover flags keep their previous values.
        if (_length == 0)
            return;

        _unitVector = Vector2.Normalize(startToEnd);
        var normal = _unitVector.ToNormalDirection();

        // The mouse counts as hovering when its distance across the line is under the stroke
        // length and its projection along the line falls between 0 and _length. At UI scale 2 that
        // is within 12 pixels on either side.
        var dotProductNormal = Math.Abs(Vector2.Dot(MouseUiInputSystem.MouseWindowPosition - _start, normal));
        var dotProductUnit = Vector2.Dot(MouseUiInputSystem.MouseWindowPosition - _start, _unitVector);
        _isHovered = dotProductNormal < _arrowLength && dotProductUnit >= 0 && dotProductUnit <= _length;

        _drawHighlighted = TradingPostWindow.HoveredTradeRouteIds.Contains(_tradeRouteId);
    }

    protected override void InternalDraw(UiRenderContext context)
    {
        // Not highlighted gives the disabled color. Highlighted and either hovered or listed in
        // the shared set gives the normal color. Otherwise it is yellow.
        var lineColor = !IsHighlighted
            ? StyleHelper.TextDisabledColor
            : _isHovered || _drawHighlighted
                ? StyleHelper.TextNormalColor
                : StyleHelper.TextYellowColor;

        if (_isHovered && IsHighlighted)
        {
            TradingPostWindow.HoveredTradeRouteIds.Add(_tradeRouteId);
        }

        // Strokes point 135° to either side of the route direction, so both trail back from a tip
        // and form an arrowhead facing the end point.
        var arrowAngleLeft = -MathHelper.Pi / 4 * 3 + _angle;
        var arrowAngleRight = +MathHelper.Pi / 4 * 3 + _angle;

        // Each stroke starts half a line-width behind the tip along its own direction.
        PrimitiveRenderer.DrawLine(context.SpriteBatch, _end - _scale / 2f * arrowAngleLeft.AngleToVector(), _arrowLength, arrowAngleLeft, lineColor, _scale);
        PrimitiveRenderer.DrawLine(context.SpriteBatch, _end - _scale / 2f * arrowAngleRight.AngleToVector(), _arrowLength, arrowAngleRight, lineColor, _scale);

        // Chevrons sit every 18 × scale pixels back from the end, shifted toward the end by (Timer
        // × speed) mod spacing, so they appear to flow along the route. At scale 1 and Timer 1, 30
        // % 18 = 12, so the first chevron is 6 pixels behind the end.
        var dashSpacing = 18 * CandideUiSystem.Scale;
        var dashSpeed = 30 * CandideUiSystem.Scale;
        var dashOffset = dashSpacing;
        while (dashOffset < _length)
        {
            var dashPoint = _end - _unitVector * (dashOffset - _mapUserControl.Timer * dashSpeed % dashSpacing);

            PrimitiveRenderer.DrawLine(context.SpriteBatch, dashPoint - _scale / 2f * arrowAngleLeft.AngleToVector(), _arrowLength, arrowAngleLeft, lineColor, _scale);
            PrimitiveRenderer.DrawLine(context.SpriteBatch, dashPoint - _scale / 2f * arrowAngleRight.AngleToVector(), _arrowLength, arrowAngleRight, lineColor, _scale);

            dashOffset += dashSpacing;
        }

        switch (CurrentTradeRouteStatus)
        {
            case TradeRouteStatus.ReturnToSource:
            {
                var icon = IconDataBase.GetIconOrMissing("ui:citizen").GetIcon(IconFlag.Tiny);
                // Progress is elapsed over total route time, capped at 1 so the icon stops at the
                // far end. A timer of 3 with a route time of 12 puts it a quarter of the way
                // along.
                var timer = CurrentTradeRouteTimer / CurrentTradeRouteRouteTime;
                if (timer > 1)
                {
                    timer = 1f;
                }
                    
                var moveDistance = MathHelper.Lerp(0, _length, timer);
                // ReturnToSource moves the icon from the start toward the end;
                // SearchingForShipmentToDestination below moves it from the end back toward the
                // start.
                var carryPoint = _start + _unitVector * moveDistance;
                // Rounds the position up to whole pixels before the icon is drawn.
                carryPoint.Ceiling();
                icon.DrawCentered(context.SpriteBatch, carryPoint, Color.White, CandideUiSystem.Scale);
                break;
            }
            case TradeRouteStatus.SearchingForShipmentToDestination:
            {
                var icon = IconDataBase.GetIconOrMissing("ui:citizen").GetIcon(IconFlag.Tiny);
                var timer = CurrentTradeRouteTimer / CurrentTradeRouteRouteTime;
                if (timer > 1)
                {
                    timer = 1f;
                }
                    
                var moveDistance = MathHelper.Lerp(0, _length, timer);
                var carryPoint = _end - _unitVector * moveDistance;
                carryPoint.Ceiling();
                icon.DrawCentered(context.SpriteBatch, carryPoint, Color.White, CandideUiSystem.Scale);
                break;
            }
            // These statuses draw only the line, and any status not listed throws.
            case TradeRouteStatus.None:
            case TradeRouteStatus.MovingToLocalStorage:
            case TradeRouteStatus.StayingInLocalStorage:
            case TradeRouteStatus.SearchingForShipmentBack:
            case TradeRouteStatus.FindingDestination:
            case TradeRouteStatus.SearchingForShipmentToSource:
            case TradeRouteStatus.InactiveMissingStock:
            case TradeRouteStatus.InactiveMissingSpace:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    protected override Vector2 InternalMeasure(Vector2 availableSize)
    {
        // Claims all offered space; the line draws from its own positions rather than from a
        // measured size.
        return availableSize;
    }
}

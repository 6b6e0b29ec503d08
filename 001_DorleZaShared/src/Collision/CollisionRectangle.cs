/*
 * Axis-aligned rectangle collision shape that answers overlap queries and resolves swept movement
 * against rectangles, circles, polygons and polylines. Each entry point taking a bare
 * CollisionShape hands itself to the other shape, so the call lands on the overload for the
 * concrete pair. Circle pairs run through the circle's code with vectors negated. GetCollision
 * reports static overlap as CollisionData. Collide sweeps from position to nextPosition, clips
 * velocity against the surface hit and, when CollisionRules.Nudge is set, rewrites position. The
 * constructors and SetSize keep Width, Height, Offset and BoundingBox in step.
 */
using System;
using System.Linq;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Collision
{
    public sealed class CollisionRectangle : CollisionShape
    {
        /// <summary>
        /// These are public and mutable; assigning Width or Height directly leaves BoundingBox as
        /// it was until SetSize runs.
        /// </summary>
        public float Width;
        public float Height;

        /// <summary>
        /// Centres the shape on its position: a 10 by 4 rectangle gets Offset (-5, -2).
        /// </summary>
        public CollisionRectangle(float width, float height)
        {
            this.Width = width;
            this.Height = height;
            Offset = new Vector2(-Width / 2.0f, -Height / 2.0f);
            BoundingBox = CalculateBoundingBox();
        }

        /// <summary>
        /// Offset is taken as given, so the position is not necessarily the centre.
        /// </summary>
        public CollisionRectangle(float width, float height, float offsetX, float offsetY)
        {
            Width = width;
            Height = height;
            Offset = new Vector2(offsetX, offsetY);
            BoundingBox = CalculateBoundingBox();
        }

        /// <summary>
        /// Copies size and offset from an existing box; BoundingBox is then rebuilt from the size
        /// alone.
        /// </summary>
        public CollisionRectangle(BoundingBox box)
        {
            Width = box.Width;
            Height = box.Height;
            Offset = box.Offset;
            BoundingBox = CalculateBoundingBox();
        }

        /// <summary>
        /// Chains to the box constructor for size and offset, then carries over Height3D and
        /// Weight, which the box does not hold.
        /// </summary>
        public CollisionRectangle(CollisionShape shape) : this(shape.BoundingBox)
        {
            this.Height3D = shape.Height3D;
            Weight = shape.Weight;
        }

        /// <summary>
        /// Only the size of rect is used; its position is dropped and the result is centred like
        /// the two-argument constructor.
        /// </summary>
        public CollisionRectangle(RectangleF rect) : this(rect.Width, rect.Height)
        {
        }

        /// <summary>
        /// Built from Width and Height with zeros for the remaining arguments, so the shape's
        /// Offset is not folded in.
        /// </summary>
        protected override BoundingBox CalculateBoundingBox()
        {
            return new BoundingBox(Width, Height, 0, 0);
        }

        /// <summary>
        /// Recomputes BoundingBox after the change; use this rather than writing the fields.
        /// </summary>
        public void SetSize(float width, float height, float offsetX, float offsetY)
        {
            this.Width = width;
            this.Height = height;
            Offset = new Vector2(offsetX, offsetY);
            BoundingBox = CalculateBoundingBox();
        }

        /// <summary>
        /// Double dispatch: passing this with its static type selects entityCollision's
        /// CollisionRectangle overload, so the concrete pair of shapes decides the algorithm.
        /// </summary>
        public override bool Collide(ref Vector2 position, ref Vector3 velocity, Vector2 nextPosition, CollisionShape entityCollision,
            Vector2 collisionVector, CollisionRules rules)
        {
            return entityCollision.Collide(ref position, ref velocity, nextPosition, collisionVector, this, rules);
        }

        #region GetCollision

        /// <summary>
        /// Same double dispatch as Collide; the vector is passed on unchanged.
        /// </summary>
        public override CollisionData GetCollision(Vector2 collisionVector, CollisionShape otherShape)
        {
            return otherShape.GetCollision(collisionVector, this);
        }

        /// <summary>
        /// Static overlap test with this rectangle at the origin and the other at collisionVector.
        /// On overlap only the last argument carries data: the smaller per-axis penetration, the
        /// sum of half sizes minus the absolute offset. Example: other 4 by 2, this 2 by 2, vector
        /// (1,1) gives min(3-1, 2-1) = 1.
        /// </summary>
        public override CollisionData GetCollision(Vector2 collisionVector, CollisionRectangle rectangle)
        {
            var otherRect = new RectangleF(collisionVector.X, collisionVector.Y, rectangle.Width, rectangle.Height);
            var rect = new RectangleF(0, 0, this.Width, this.Height);
            if (otherRect.Intersects(rect))
            {
                var pen = System.Math.Min((rectangle.Width + Width) * 0.5f - System.Math.Abs(collisionVector.X),
                    (rectangle.Height + Height) * 0.5f - System.Math.Abs(collisionVector.Y));
                return new CollisionData(Vector2.Zero, Vector2.Zero, Vector2.Zero, pen);
            }

            return CollisionData.NoCollision;
        }

        public override CollisionData GetCollision(Vector2 collisionVector, CollisionCircle circle)
        {
            // The circle holds this pair's algorithm; the vector is negated because it is now
            // measured from the circle's side.
            return circle.GetCollision(-collisionVector, this);
        }

        public override CollisionData GetCollision(Vector2 collisionVector, CollisionPolygon polygon)
        {
            // Places this rectangle at -collisionVector in the polygon's frame.
            var rect = new RectangleF(-collisionVector.X, -collisionVector.Y, this.Width, this.Height);
            // Starting from the last point includes the closing edge, so Points needs at least one
            // point.
            var previousPoint = polygon.Points[^1];
            foreach (var point in polygon.Points)
            {
                (var intersection, var intersectPoint) = CandideMathHelper.CheckLineSegmentVsRectangleIntersection(previousPoint, point, rect);
                // The first edge that crosses the rectangle wins, and its intersection point is
                // reported.
                if (intersection)
                {
                    return new CollisionData(intersectPoint, Vector2.Zero, Vector2.Zero, 0);
                }

                previousPoint = point;
            }

            // If no edge crosses, a rectangle corner lying inside the polygon still counts as
            // overlap; any such corner reports the rectangle's centre.
            if (LinearAlgebra.PointInPolygon(rect.TopLeft, polygon.Points))
                return new CollisionData(rect.Center, Vector2.Zero, Vector2.Zero, 0);
            if (LinearAlgebra.PointInPolygon(rect.TopRight, polygon.Points))
                return new CollisionData(rect.Center, Vector2.Zero, Vector2.Zero, 0);
            if (LinearAlgebra.PointInPolygon(rect.BottomLeft, polygon.Points))
                return new CollisionData(rect.Center, Vector2.Zero, Vector2.Zero, 0);
            if (LinearAlgebra.PointInPolygon(rect.BottomRight, polygon.Points))
                return new CollisionData(rect.Center, Vector2.Zero, Vector2.Zero, 0);
            return CollisionData.NoCollision;
        }

        public override CollisionData GetCollision(Vector2 collisionVector, CollisionPolyLine polyLine)
        {
            var rect = new RectangleF(-collisionVector.X, -collisionVector.Y, this.Width, this.Height);
            // A polyline is open, so it has no closing segment. The first point only seeds
            // previousPoint, and a one-point polyline tests nothing and reports no collision.
            var previousPoint = polyLine.Points[0];
            var isFirst = true;
            foreach (var point in polyLine.Points)
            {
                if (isFirst)
                {
                    isFirst = false;
                    continue;
                }

                (var intersection, var intersectPoint) = CandideMathHelper.CheckLineSegmentVsRectangleIntersection(previousPoint, point, rect);
                if (intersection)
                {
                    return new CollisionData(intersectPoint, Vector2.Zero, Vector2.Zero, 0);
                }

                previousPoint = point;
            }

            return CollisionData.NoCollision;
        }

        #endregion GetCollision

        #region Collide

        /// <summary>
        /// Swept test of this rectangle moving from position to nextPosition against a rectangle at
        /// collisionVector. The target is grown by this one's half size so the mover can be handled
        /// as a point. Entry and exit times along the move are then found per axis.
        /// </summary>
        public override bool Collide(ref Vector2 position, ref Vector3 velocity, Vector2 nextPosition,
            Vector2 collisionVector, CollisionRectangle rectangle, CollisionRules rules)
        {
            // Shifts the target by the move and by half its own size.
            collisionVector = collisionVector + nextPosition - position;
            collisionVector += new Vector2(rectangle.Width / 2, rectangle.Height / 2);
            var rect = new RectangleF(collisionVector.X, collisionVector.Y, rectangle.Width, rectangle.Height);
            rect.Inflate(Width / 2, Height / 2);
            var size = new Vector2(rect.Width * 0.5f, rect.Height * 0.5f);
            var normal = new Vector2();

            var closing = nextPosition - position;
            // A zero move cannot hit anything here, and returning early keeps both reciprocals
            // below from being infinite at once.
            if (closing == Vector2.Zero) return false;
            // Per-axis reciprocals of the move. A zero component gives an infinite float rather
            // than an exception, pushing that axis's times to an extreme so the other axis
            // decides.
            var scale = new Vector2(1.0f / closing.X, 1.0f / closing.Y);
            var sign = new Vector2(scale.X.SignSafe(), scale.Y.SignSafe());

            // normal is still the zero vector here, so subtracting it has no effect on tNear or
            // tFar.
            var tNear = (rect.TopLeft - sign * size - normal) * scale;
            var tFar = (rect.TopLeft + sign * size - normal) * scale;


            // Rejects when one axis is left before the other is entered.
            if (tNear.X > tFar.Y || tNear.Y > tFar.X)
            {
                return false;
            }

            // Entry is the later of the two axis entries, and exit the earlier of the two exits.
            var hitTime = Math.Max(tNear.X, tNear.Y);
            var exitTime = Math.Min(tFar.X, tFar.Y);

            // Written as a negated comparison so a NaN time also rejects; a hit at or after the
            // end of the move does not count.
            if (!(hitTime < 1))
            {
                return false;
            }

            // An exit at or before the start means the target lies wholly behind the move.
            if (!(exitTime > 0))
            {
                return false;
            }

            // Clamped to 0 so a start that already overlaps does not move position backwards.
            var timeIntersect = Math.Max(hitTime, 0);

            // The normal points against the move on the axis entered last; for example, tNear
            // (0.2, 0.5) keeps only the Y component.
            var surfaceNormal = -sign;
            if (tNear.X > tNear.Y)
            {
                surfaceNormal.Y = 0;
            }
            else
            {
                surfaceNormal.X = 0;
            }

            if (rules.Nudge)
            {
                // Advances position to the contact, as the fraction of closing already travelled.
                position += closing * timeIntersect;
            }

            // Removes velocity's component along the surface normal, leaving the slide along the
            // other axis; this is skipped when the entry time lies before the start.
            if (hitTime >= 0)
            {
                var pen = Vector2.Dot(velocity.ToVector2(), surfaceNormal);
                velocity.X -= pen * surfaceNormal.X;
                velocity.Y -= pen * surfaceNormal.Y;
            }

            // rect.Contains(normal) asks whether the zero point lies inside the grown target.
            if (rect.Contains(normal) || hitTime >= 0)
            {
                return true;
            } 

            return false;
        }

        /// <summary>
        /// The overloads taking currentPosToPreviousPos ignore that vector and fall back to the
        /// static tests; only this dispatch entry forwards it.
        /// </summary>
        public override CollisionData GetCollision(Vector2 collisionVector, Vector2 currentPosToPreviousPos, CollisionShape otherShape)
        {
            return otherShape.GetCollision(collisionVector, currentPosToPreviousPos, this);
        }

        public override CollisionData GetCollision(Vector2 collisionVector, Vector2 currentPosToPreviousPos, CollisionRectangle rectangle)
        {
            return GetCollision(collisionVector, rectangle);
        }

        public override CollisionData GetCollision(Vector2 collisionVector, Vector2 currentPosToPreviousPos, CollisionCircle circle)
        {
            return GetCollision(collisionVector, circle);
        }

        public override CollisionData GetCollision(Vector2 collisionVector, Vector2 currentPosToPreviousPos, CollisionPolygon polygon)
        {
            return GetCollision(collisionVector, polygon);
        }

        public override CollisionData GetCollision(Vector2 collisionVector, Vector2 currentPosToPreviousPos, CollisionPolyLine polyLine)
        {
            return GetCollision(collisionVector, polyLine);
        }

        public override bool Collide(ref Vector2 position, ref Vector3 velocity, Vector2 nextPosition, Vector2 collisionVector,
            CollisionCircle circle, CollisionRules rules)
        {
            // Velocity and collisionVector are negated going in, and velocity is negated again
            // coming out, so the caller sees the circle's changes in its own direction; position
            // is passed through as is.
            var circleVelocity = -velocity;
            var invCollisionVector = -collisionVector;
            // invert the direction so the circle checks against the rectangles properties
            var returnValue = circle.Collide(ref position, ref circleVelocity, nextPosition, invCollisionVector, this, rules);
            // invert back
            velocity = -circleVelocity;
            return returnValue;
        }

        /// <summary>
        /// Swept test of this rectangle's centre against each polygon edge, expanded by the
        /// rectangle's half size. For every edge a 4- or 6-corner outline is built around it and
        /// each side of that outline is tested against the move. The earliest hit in [0,1) picks
        /// the contact normal. Hits behind the start are also tracked so an overlapping rectangle
        /// can still be pushed out when Nudge is set.
        /// </summary>
        public override bool Collide(ref Vector2 position, ref Vector3 velocity, Vector2 nextPosition, Vector2 collisionVector, CollisionPolygon polygon, CollisionRules rules)
        {
            // Polygon points are offset by nextPosition plus collisionVector before use.
            var c = nextPosition + collisionVector;
            // Holds the at most six outline corners of one edge and is reused for every edge
            // without a heap allocation.
            Span<Vector2> span = stackalloc Vector2[6];
            var normal = Vector2.Zero;
            // Earliest accepted hit as a fraction of the move; it stays at 1 when nothing is hit.
            var closestHitFromZero = 1.0f;
            // Largest and smallest side hit times seen, including ones behind the start; they
            // drive the overlap branch after the loop.
            var furthestNegativeHit = float.MinValue;
            var smallestNegativeHit = float.MaxValue;
            var nudge = Vector2.Zero;

            var halfWidth = Width * 0.5f;
            var halfHeight = Height * 0.5f;
            var halfSize = new Vector2(halfWidth, halfHeight);
            // position is the top-left corner, while origin is the centre from which hits are
            // measured.
            var origin = position + halfSize;
            var movement = nextPosition - position;
            var end = origin + movement;
            // No movement means nothing to sweep; returning here also keeps Normalize below away
            // from a zero vector.
            if (end == origin) return false;
            var move = Vector2.Normalize(movement);


            // Starting at the last point includes the closing edge.
            var previousPoint = polygon.Points[^1] + c;
            foreach (var point in polygon.Points)
            {
                var nextPoint = point + c;
                var edge = nextPoint - previousPoint;
                var edgeLength = edge.Length();
                // Skips repeated points, which would give a zero-length edge and a division by
                // zero.
                if (edgeLength == 0) continue;
                // edgeNormal holds the unit direction along the polygon edge.
                var edgeNormal = edge / edgeLength;
                int signX = Math.Sign(edge.X);
                int signY = Math.Sign(edge.Y);
                Vector2 edgeSign = new Vector2(signX, signY);
                var corners = 4;
                // Horizontal edge: a box spanning the edge plus half the size on each side.
                // Example: half size (1,1) and edge (0,0) to (4,0) give corners (-1,1), (-1,-1),
                // (5,-1), (5,1).
                if (signY == 0)
                {
                    edgeSign.Y = 1;
                    span[0] = previousPoint + new Vector2(-halfWidth, halfHeight) * edgeSign;
                    span[1] = previousPoint + new Vector2(-halfWidth, -halfHeight) * edgeSign;
                    span[2] = nextPoint + new Vector2(halfWidth, -halfHeight) * edgeSign;
                    span[3] = nextPoint + new Vector2(halfWidth, halfHeight) * edgeSign;
                }
                else if (signX == 0)
                {
                    // Vertical edge: the same box with the roles of X and Y swapped.
                    edgeSign.X = 1;
                    span[0] = previousPoint + new Vector2(-halfWidth, -halfHeight) * edgeSign;
                    span[1] = previousPoint + new Vector2(halfWidth, -halfHeight) * edgeSign;
                    span[2] = nextPoint + new Vector2(halfWidth, halfHeight) * edgeSign;
                    span[3] = nextPoint + new Vector2(-halfWidth, halfHeight) * edgeSign;
                }
                else
                {
                    // Diagonal edge: six corners join the two end boxes along the edge, and
                    // edgeSign mirrors the corner pattern to the edge's direction.
                    corners = 6;
                    span[0] = previousPoint + new Vector2(-halfWidth, halfHeight) * edgeSign;
                    span[1] = previousPoint + new Vector2(-halfWidth, -halfHeight) * edgeSign;
                    span[2] = previousPoint + new Vector2(halfWidth, -halfHeight) * edgeSign;
                    span[3] = nextPoint + new Vector2(halfWidth, -halfHeight) * edgeSign;
                    span[4] = nextPoint + new Vector2(halfWidth, halfHeight) * edgeSign;
                    span[5] = nextPoint + new Vector2(-halfWidth, halfHeight) * edgeSign;
                }

                var i = 0;
                // Walks each side of the outline, wrapping from the last corner back to the first.
                while (i < corners)
                {
                    var vertA = span[i];
                    var vertB = span[(i + 1) % corners];
                    var edgeVector = vertB - vertA;

                    float edgeT;
                    float lineT;
                    if (edgeVector.X != 0 && movement.Y != 0)
                    {
                        // Finds where this side reaches origin.X (edgeT outside [0,1] means it
                        // never does) and expresses the Y gap from origin there as a fraction of
                        // movement.Y. Example continuing above, with origin (2,3), movement (0,-4)
                        // and side (5,1) to (-1,1): edgeT = 0.5 and lineT = (1-3)/-4 = 0.5.
                        edgeT = (origin.X - vertA.X) / edgeVector.X;
                        if (edgeT < 0 || edgeT > 1)
                            goto NextEdgeVertex;
                        lineT = (vertA.Y - origin.Y + (edgeT * edgeVector.Y)) / movement.Y;
                    }
                    else if (edgeVector.Y != 0 && movement.X != 0)
                    {
                        // The same test with the axes swapped, used when the first form would
                        // divide by zero.
                        edgeT = (origin.Y - vertA.Y) / edgeVector.Y;
                        if (edgeT < 0 || edgeT > 1)
                            goto NextEdgeVertex;
                        lineT = (vertA.X - origin.X + (edgeT * edgeVector.X)) / movement.X;
                    }
                    else // If both are 0, all lines are aligned
                        goto NextEdgeVertex;

                    // Tracks the most negative hit, ignoring any further back than 1.5 moves, and
                    // keeps that side's normal as the push-out direction.
                    if (lineT < smallestNegativeHit && lineT >= -1.5f)
                    {
                        smallestNegativeHit = lineT;
                        var normalized = edgeVector.NormalizeReturnSafe();
                        nudge = normalized.ToNormalDirection();
                    }
                    // The largest time over all sides, unfiltered.
                    furthestNegativeHit = Math.Max(furthestNegativeHit, lineT);
                    // Mini speedup, if position isn't 0, position + 0 / 1 won't impact the result
                    if (lineT >= 1)
                    {
                        goto NextEdgeVertex;
                    }

                    // Hits behind the start only feed the overlap branch.
                    if (lineT < 0)
                    {
                        goto NextEdgeVertex;
                    }

                    var edgeDirection = Vector2.Normalize(edgeVector);

                    var dotProd = Vector2.Dot(move, edgeNormal);
                    var dotProd2 = Vector2.Dot(move, edgeDirection);
                    // Near zero when the move is perpendicular to either the polygon edge or the
                    // outline side.
                    var cross = Math.Abs(dotProd * dotProd2);

                    // there is a high chance of ending up an edge vertex sliding into a normal
                    // this chance of that can be reduced by rejecting edge slides that are colinear
                    // this does end up grabing slide boxes, but it resolves the issue of excessive slamming 
                    if (cross > 0.001f && Math.Abs(Vector2.Dot(edgeNormal, edgeDirection)) < 0.99f)
                    {
                        // line segment is behind their desired line
                        if (edgeT < 0)
                            goto NextEdgeVertex;
                        // hit will be out of bounds of the line segment
                        if (edgeT > 1)
                            goto NextEdgeVertex;
                    }
                    else
                    {
                        // existing movement vector lies on the segment bounds
                        if (edgeT <= 0)
                            goto NextEdgeVertex;
                        // if we are moving parallel to an edge, pick a "closer" one
                        if (edgeT >= 1)
                            goto NextEdgeVertex;
                    }


                    // Find the closest point of contact
                    if (lineT < closestHitFromZero)
                    {
                        closestHitFromZero = lineT;
                        // The normal comes from the outline side that was hit, not from the
                        // polygon edge.
                        normal = edgeDirection.ToNormalDirection();
                    }

                NextEdgeVertex:
                    i++;
                }
                previousPoint = nextPoint;
            }

            // Contact within the move removes velocity's component along normal. With Nudge, the
            // centre moves by the normal part of the movement scaled by the hit time, then
            // converts back to top-left.
            if (closestHitFromZero < 1 && closestHitFromZero >= 0)
            {
                var neg = Vector2.Dot(velocity.ToVector2(), normal);
                // A velocity with no component along normal is left alone and counts as no
                // contact.
                if (neg >= -0.00001f && neg <= 0.00001f) return false;
                var neg2 = normal * neg;
                velocity.X -= neg2.X;
                velocity.Y -= neg2.Y;
                if (rules.Nudge)
                {
                    var pen = Vector2.Dot(normal, movement) * normal;
                    position.X = origin.X + (pen.X * closestHitFromZero) - halfWidth;
                    position.Y = origin.Y + (pen.Y * closestHitFromZero) - halfHeight;
                }

                return true; // contact occured
            }

            // With no forward hit, a side behind the start together with a side beyond the end
            // means the rectangle already lies inside an outline.
            if (smallestNegativeHit < 0 && furthestNegativeHit > 1 && rules.Nudge)
            {
                // Resolves only when the side behind is closer than the overshoot past the end;
                // for example, smallest -0.2 and furthest 1.5 give 0.2 < 0.5, so it pushes along
                // nudge.
                if (Math.Abs(smallestNegativeHit) < furthestNegativeHit - 1)
                {
                    var pen = Vector2.Dot(velocity.ToVector2(), nudge);
                    // we already overlap, but pick a closer edge
                    if (pen >= -0.00001f && pen <= 0.00001f) return false;
                    var penVec = nudge * pen;
                    velocity.X -= penVec.X;
                    velocity.Y -= penVec.Y;
                    if (rules.Nudge)
                    {
                        var nudgePenVec = Vector2.Dot(nudge, movement) * nudge;
                        // closestHitFromZero is still 1 on this path, so the full normal part of
                        // the movement is applied.
                        position.X = origin.X + (nudgePenVec.X * closestHitFromZero) - halfWidth;
                        position.Y = origin.Y + (nudgePenVec.Y * closestHitFromZero) - halfHeight;
                    }

                    return true;
                }
            }

            return false; // no contact occured
        }

        /// <summary>
        /// Same algorithm as the polygon overload, run over an open chain of segments. Here edgeT
        /// is not range-checked before lineT is computed, and any lineT, however far behind, may
        /// become smallestNegativeHit.
        /// </summary>
        public override bool Collide(ref Vector2 position, ref Vector3 velocity, Vector2 nextPosition, Vector2 collisionVector, CollisionPolyLine polyLine, CollisionRules rules)
        {
            var c = nextPosition + collisionVector;
            Span<Vector2> span = stackalloc Vector2[6];
            var normal = Vector2.Zero;
            var closestHitFromZero = 1.0f;
            var furthestNegativeHit = float.MinValue;
            var smallestNegativeHit = float.MaxValue;
            var nudge = Vector2.Zero;

            var halfWidth = Width * 0.5f;
            var halfHeight = Height * 0.5f;
            var halfSize = new Vector2(halfWidth, halfHeight);
            var origin = position + halfSize;
            var movement = nextPosition - position;
            var end = origin + movement;
            if (end == origin) return false;
            var move = Vector2.Normalize(movement);


            // The first point seeds previousPoint and is skipped in the loop, so there is no
            // closing segment.
            var previousPoint = polyLine.Points[0] + c;
            var isFirst = true;
            foreach (var point in polyLine.Points)
            {
                if (isFirst)
                {
                    isFirst = false;
                    continue;
                }
                var nextPoint = point + c;
                var edge = nextPoint - previousPoint;
                var edgeLength = edge.Length();
                if (edgeLength == 0) continue;
                var edgeNormal = edge / edgeLength;
                int signX = Math.Sign(edge.X);
                int signY = Math.Sign(edge.Y);
                Vector2 edgeSign = new Vector2(signX, signY);
                var corners = 4;
                if (signY == 0)
                {
                    edgeSign.Y = 1;
                    span[0] = previousPoint + new Vector2(-halfWidth, halfHeight) * edgeSign;
                    span[1] = previousPoint + new Vector2(-halfWidth, -halfHeight) * edgeSign;
                    span[2] = nextPoint + new Vector2(halfWidth, -halfHeight) * edgeSign;
                    span[3] = nextPoint + new Vector2(halfWidth, halfHeight) * edgeSign;
                }
                else if (signX == 0)
                {
                    edgeSign.X = 1;
                    span[0] = previousPoint + new Vector2(-halfWidth, -halfHeight) * edgeSign;
                    span[1] = previousPoint + new Vector2(halfWidth, -halfHeight) * edgeSign;
                    span[2] = nextPoint + new Vector2(halfWidth, halfHeight) * edgeSign;
                    span[3] = nextPoint + new Vector2(-halfWidth, halfHeight) * edgeSign;
                }
                else
                {
                    corners = 6;
                    span[0] = previousPoint + new Vector2(-halfWidth, halfHeight) * edgeSign;
                    span[1] = previousPoint + new Vector2(-halfWidth, -halfHeight) * edgeSign;
                    span[2] = previousPoint + new Vector2(halfWidth, -halfHeight) * edgeSign;
                    span[3] = nextPoint + new Vector2(halfWidth, -halfHeight) * edgeSign;
                    span[4] = nextPoint + new Vector2(halfWidth, halfHeight) * edgeSign;
                    span[5] = nextPoint + new Vector2(-halfWidth, halfHeight) * edgeSign;
                }

                var i = 0;
                while (i < corners)
                {
                    var vertA = span[i];
                    var vertB = span[(i + 1) % corners];
                    var edgeVector = vertB - vertA;

                    float edgeT;
                    float lineT;
                    if (edgeVector.X != 0 && movement.Y != 0)
                    {
                        edgeT = (origin.X - vertA.X) / edgeVector.X;
                        lineT = (vertA.Y - origin.Y + (edgeT * edgeVector.Y)) / movement.Y;
                    }
                    else if (edgeVector.Y != 0 && movement.X != 0)
                    {
                        edgeT = (origin.Y - vertA.Y) / edgeVector.Y;
                        lineT = (vertA.X - origin.X + (edgeT * edgeVector.X)) / movement.X;
                    }
                    else // If both are 0, all lines are aligned
                        goto NextEdgeVertex;

                    if (lineT < smallestNegativeHit)
                    {
                        smallestNegativeHit = lineT;
                        var normalized = edgeVector.NormalizeReturnSafe();
                        nudge = normalized.ToNormalDirection();
                    }
                    furthestNegativeHit = Math.Max(furthestNegativeHit, lineT);
                    // Mini speedup, if position isn't 0, position + 0 / 1 won't impact the result
                    if (lineT >= 1)
                    {
                        goto NextEdgeVertex;
                    }

                    if (lineT < 0)
                    {
                        goto NextEdgeVertex;
                    }

                    var edgeDirection = Vector2.Normalize(edgeVector);

                    var dotProd = Vector2.Dot(move, edgeNormal);
                    var dotProd2 = Vector2.Dot(move, edgeDirection);
                    var cross = Math.Abs(dotProd * dotProd2);

                    // there is a high chance of ending up an edge vertex sliding into a normal
                    // this chance of that can be reduced by rejecting edge slides that are colinear
                    // this does end up grabing slide boxes, but it resolves the issue of excessive slamming 
                    if (cross > 0.001f && Math.Abs(Vector2.Dot(edgeNormal, edgeDirection)) < 0.99f)
                    {
                        // line segment is behind their desired line
                        if (edgeT < 0)
                            goto NextEdgeVertex;
                        // hit will be out of bounds of the line segment
                        if (edgeT > 1)
                            goto NextEdgeVertex;
                    }
                    else
                    {
                        // existing movement vector lies on the segment bounds
                        if (edgeT <= 0)
                            goto NextEdgeVertex;
                        // if we are moving parallel to an edge, pick a "closer" one
                        if (edgeT >= 1)
                            goto NextEdgeVertex;
                    }


                    // Find the closest point of contact
                    if (lineT < closestHitFromZero)
                    {
                        closestHitFromZero = lineT;
                        normal = edgeDirection.ToNormalDirection();
                    }

                NextEdgeVertex:
                    i++;
                }
                previousPoint = nextPoint;
            }


            // Contact and overlap resolution are the same as in the polygon overload.
            if (closestHitFromZero < 1 && closestHitFromZero >= 0)
            {
                var neg = Vector2.Dot(velocity.ToVector2(), normal);
                if (neg >= -0.00001f && neg <= 0.00001f) return false;
                var neg2 = normal * neg;
                velocity.X -= neg2.X;
                velocity.Y -= neg2.Y;
                if (rules.Nudge)
                {
                    var pen = Vector2.Dot(normal, movement) * normal;
                    position.X = origin.X + (pen.X * closestHitFromZero) - halfWidth;
                    position.Y = origin.Y + (pen.Y * closestHitFromZero) - halfHeight;
                }

                return true; // contact occured
            }

            if (smallestNegativeHit < 0 && furthestNegativeHit > 1 && rules.Nudge)
            {
                if (Math.Abs(smallestNegativeHit) < furthestNegativeHit - 1)
                {
                    var pen = Vector2.Dot(velocity.ToVector2(), nudge);
                    // we already overlap, but pick a closer edge
                    if (pen >= -0.00001f && pen <= 0.00001f) return false;
                    var penVec = nudge * pen;
                    velocity.X -= penVec.X;
                    velocity.Y -= penVec.Y;
                    if (rules.Nudge)
                    {
                        var nudgePenVec = Vector2.Dot(nudge, movement) * nudge;
                        position.X = origin.X + (nudgePenVec.X * closestHitFromZero) - halfWidth;
                        position.Y = origin.Y + (nudgePenVec.Y * closestHitFromZero) - halfHeight;
                    }

                    return true;
                }
            }

            return false; // no contact occured
        }

        #endregion Collide

        /// <summary>
        /// Compares Height3D, Weight, Width and Height within 0.0001; Offset is not compared, and
        /// any non-rectangle is unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is CollisionRectangle rect)
                return Math.Abs(Height3D - rect.Height3D) < 0.0001f
                       && Math.Abs(Weight - rect.Weight) < 0.0001f
                       && Math.Abs(Width - rect.Width) < 0.0001f
                       && Math.Abs(Height - rect.Height) < 0.0001f;
            return false;
        }
    }
}

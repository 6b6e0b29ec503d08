using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using System;
using System.Buffers;

namespace DorleZa.Shared.Collision
{
    /// <summary>
    /// <para>A circular collision shape that can be used to check for collisions between other circles, rectangles, polygons, or polylines.</para>
    /// <para>You do not need to use a <see cref="CollisionCircle"/> to represent a circle-shaped object. You can use a <see cref="CollisionPolygon"/> if you want to avoid creating new classes.</para>
    /// </summary>
    /// <remarks>As soon as the <see cref="BoundingBox"/> of this collider is initialized, the object is responsible for maintaining its own <see cref="BoundingBoxHelper.Update(BoundingBox, float, float, int, int)"/> to be accurate without new allocations.</remarks>
    public class CollisionCircle : CollisionShape
    {
        /// <summary>
        /// Gets the radius of the <see cref="CollisionCircle"/>.
        /// </summary>
        public float Radius;

        /// <summary>
        /// Creates a new instance of the <see cref="CollisionCircle"/> with the specified <paramref name="radius"/>.
        /// </summary>
        /// <param name="radius">The radius of the collision shape. Should be non-negative.</param>
        public CollisionCircle(float radius)
        {
            // The bounding box is derived from the radius, so any change to Radius must be
            // followed by a recalculation or the broad phase keeps the old extent.
            Radius = radius;
            BoundingBox = CalculateBoundingBox();
        }
        /// <summary>
        /// Creates a bounding box that surrounds this <see cref="CollisionShape"/>.
        /// </summary>
        /// <returns>The bounding box that surrounds this <see cref="CollisionShape"/>.</returns>
        protected override BoundingBox CalculateBoundingBox()
        {
            // The box is centred on the origin, so a radius of 5 gives a 10 by 10 box offset by
            // (-5, -5). A negative radius would produce a negative size.
            return new BoundingBox(Radius * 2, Radius * 2, -Radius, -Radius);
        }
        /// <summary>
        /// Updates the radius of the collider this <see cref="CollisionCircle"/>.
        /// </summary>
        /// <param name="radius">The new radius.</param>
        public void SetRadius(float radius)
        {
            // Writing the public Radius field directly skips this recalculation; this method keeps
            // Radius and BoundingBox in step.
            Radius = radius;
            BoundingBox = CalculateBoundingBox();
        }


        /// <summary>
        /// <para>Checks if the <see cref="CollisionCircle"/> has collided with (or will collide with) the inputted <paramref name="rectangle"/>.</para>
        /// <para>Will automatically deflect the position, velocity, and nextPosition vectors to "resolve" the collision and setup the next collisions.</para>
        /// </summary>
        /// <param name="position">The current position of the collider.</param>
        /// <param name="velocity">The current velocity of the collider.</param>
        /// <param name="nextPosition">The position that will be in when applied. Will test collisions between the original position and this one.</param>
        /// <param name="collisionVector">The vector of collision between nextPosition and the shape after a non-colliding transformation is applied.</param>
        /// <param name="rectangle">The other <see cref="CollisionRectangle"/> to check collisions with.</param>
        /// <param name="rules">Rules to change how collisions are resolved.</param>
        /// <returns>True if the item collides with the rectangle, false otherwise.</returns>
        
        public override bool Collide(ref Vector2 position, ref Vector3 velocity, Vector2 nextPosition, Vector2 collisionVector, CollisionRectangle rectangle, CollisionRules rules)
        {
            // Check if circle's center is not inside the "swept rectangle"
            var p = collisionVector + nextPosition - position;
            // Here the rectangle spans from (-Width, -Height) to (0, 0) relative to the circle
            // centre. If the swept point clamps to itself, the centre lies inside that span and
            // the method returns without resolving.
            var clampedPoint = Vector2.Clamp(p, new Vector2(-rectangle.Width, -rectangle.Height), Vector2.Zero);
            if (clampedPoint == p)
            {
                return false;
            }

            // If the entity is traveling approximately at least 0.7 * radius...
            if (Vector2.DistanceSquared(nextPosition, position) > Radius * Radius * 0.49f)
            {
                // Check capsule (rectangle->circle) collision first to avoid tunneling
                var capsulePoints = ArrayPool<Vector2>.Shared.Rent(4);
                // The four corners are written in order so that CollideCapsule, which closes the
                // loop from the last point back to the first, sees all four edges.
                capsulePoints[0] = Vector2.Zero;
                capsulePoints[1] = new Vector2(rectangle.Width, 0);
                capsulePoints[2] = new Vector2(rectangle.Width, rectangle.Height);
                capsulePoints[3] = new Vector2(0, rectangle.Height);
                // The rented array may be longer than 4, so the count is passed explicitly and
                // only the first four entries are read.
                if (CollideCapsule(ref position, ref velocity, nextPosition, collisionVector, capsulePoints, 4, rules))
                {
                    // The array goes back to the pool on both exit paths. An early return that
                    // skipped Return would leave the pool one array short.
                    ArrayPool<Vector2>.Shared.Return(capsulePoints);
                    return true;
                }
                ArrayPool<Vector2>.Shared.Return(capsulePoints);
            }

            // Check if the  circle's center was initially inside the rectangle
            var prevPointClamped = Vector2.Clamp(collisionVector, new Vector2(-rectangle.Width, -rectangle.Height), Vector2.Zero);
            // When the previous centre already lies inside the rectangle there is no contact
            // normal to deflect along, so the only response is an optional push apart, and the
            // method then reports no collision.
            if (prevPointClamped == collisionVector)
            {
                // If the two collide, we then need to push the two objects apart (if allowed) to avoid
                // getting stuck inside the object.
                if (rules.Separate)
                {
                    // Only push the other object if it has no more weight than this object.
                    if (Weight >= rectangle.Weight)
                    {
                        // Adding half the width and height measures from the rectangle centre, so
                        // the push points from that centre outward.
                        Vector2 delta = collisionVector + (nextPosition - position) + new Vector2(rectangle.Width / 2f, rectangle.Height / 2f);
                        Vector2 sep = -delta;
                        // Below about 0.03 units the direction is too short to normalize reliably,
                        // so reversed velocity is tried next and a random vector last.
                        if (sep.LengthSquared() <= 0.001f)
                        {
                            sep = -velocity.ToVector2();
                            if (sep.LengthSquared() <= 0.001f)
                            {
                                // This random vector is scaled by 16 and never normalized, so this
                                // push is much stronger than the unit-length pushes on the other
                                // paths.
                                sep = RandomHelper.NextVector2(Random) * 16f;
                            }
                            else
                            {
                                sep.Normalize();
                            }
                        }
                        else
                        {
                            sep.Normalize();
                        }

                        // The separation only changes the X and Y of velocity, with a zero Z; the
                        // actual displacement happens when the caller applies velocity.
                        velocity += (sep * rules.SeperationSpeed).ToVector3Xyz(0f);
                    }
                }
                return false;
            }

            
            // The contact normal runs from the nearest rectangle point to the circle centre. It is
            // non-zero here because the inside case has already returned.
            Vector2 away = collisionVector - prevPointClamped;
            float awayLengthSquared = away.LengthSquared();
            // The point is close enough to collide with the circle (distance less than radius).
            if (awayLengthSquared < Radius * Radius)
            {
                // A square root is taken only after the cheap squared test has passed.
                float awayLength = MathF.Sqrt(awayLengthSquared);
                away /= awayLength;

                // If the two collide, we then need to push the two objects apart (if allowed) to avoid
                // getting stuck inside the object.
                if (rules.Separate)
                {
                    // Only push the other object if it has no more weight than this object.
                    // Also, only push the other object if the two are closer than 80% of the radius.
                    if (Weight >= rectangle.Weight && awayLength < Radius * 0.8f)
                    {
                        Vector2 sep = collisionVector + nextPosition - position;
                        var z = Vector2.Clamp(sep, new Vector2(-rectangle.Width, -rectangle.Height), Vector2.Zero);
                        var diff = sep - z;
                        // The push only happens once the circle overlaps the rectangle by more
                        // than one unit. With a radius of 10 and the nearest point 8.5 away, the
                        // overlap is 1.5, so the push is applied.
                        if (Radius - diff.Length() > 1)
                        {
                            Vector2 delta = sep + new Vector2(rectangle.Width / 2f, rectangle.Height / 2f);
                            Vector2 d = -delta;
                            d.Normalize();

                            // Unlike the inside case, this push adds velocity along X and Y only,
                            // through ToVector3Xy.
                            velocity += (d * rules.SeperationSpeed).ToVector3Xy();
                        }
                    }
                }

                var v = velocity.ToVector2();
                // Only the velocity component moving into the surface is removed, so the object
                // keeps sliding along the edge and can still move away from it.
                var comp = MathF.Max(Vector2.Dot(v, away), 0) * away;
                velocity -= comp.ToVector3Xy();
                // Nudging is skipped when almost nothing was removed, which avoids position jitter
                // while resting against a face.
                if (rules.Nudge && comp.LengthSquared() > 0.0001f)
                {
                    var c = nextPosition + collisionVector - prevPointClamped;
                    var radiusVector = c - away * Radius;
                    // This is the signed distance the centre must move along the normal to sit
                    // exactly one radius from the contact point; ApplySmartNudge ignores values of
                    // zero or less.
                    float nudgeAmount = Vector2.Dot(radiusVector - position, away);
                    ApplySmartNudge(ref position, v, away, nudgeAmount);
                    // The normal nudge is added after the smart nudge, so the position can move
                    // twice in one call.
                    position += nudgeAmount * away;
                }

                return true;
            }

            return false;
        }
        /// <summary>
        /// Checks if the <see cref="CollisionCircle"/> has collided with (or will collide with) the input <paramref name="circle"/>.
        /// </summary>
        /// <param name="position">The current position of the collider.</param>
        /// <param name="velocity">The current velocity of the collider.</param>
        /// <param name="nextPosition">The position that will be in when applied. Will test collisions between the original position and this one.</param>
        /// <param name="collisionVector">The vector of collision between nextPosition and the shape after a non-colliding transformation is applied.</param>
        /// <param name="circle">The other <see cref="CollisionCircle"/> to check collisions with.</param>
        /// <param name="rules">Rules to change how collisions are resolved.</param>
        /// <returns>True if the item collides with the circle, false otherwise.</returns>
        public override bool Collide(ref Vector2 position, ref Vector3 velocity, Vector2 nextPosition, Vector2 collisionVector, CollisionCircle circle, CollisionRules rules)
        {
            float lengthSquared = collisionVector.LengthSquared();
            // Two circles touch when the distance between their centres is no more than the sum of
            // their radii. For radii 3 and 4 the limit is 7, checked against 49 as a squared
            // length.
            float radius = Radius + circle.Radius;
            float radiusSquared = radius * radius;
            // Check if the circle's center is outside the other circle
            if (lengthSquared > radiusSquared)
            {
                return false;
            }


            // The factor 0.64 is 0.8 squared, so a push only happens once the centres are closer
            // than 80% of the combined radius.
            if (rules.Separate && Weight >= circle.Weight && lengthSquared < radiusSquared * 0.64f)
            {
                Vector2 delta = collisionVector + (nextPosition - position);
                Vector2 sep = -delta;
                if (sep.LengthSquared() <= 0.001f)
                {
                    sep = -velocity.ToVector2();
                    if (sep.LengthSquared() <= 0.001f)
                    {
                        sep = RandomHelper.NextVector2(Random) * 16f;
                    }
                    else
                    {
                        sep.Normalize();
                    }
                }
                else
                {
                    sep.Normalize();
                }

                velocity += (sep * rules.SeperationSpeed).ToVector3Xyz(0f);
            }

            // Avoid division by zero if distance is zero
            if (lengthSquared == 0f)
            {
                return false;
            }




            var away = collisionVector / MathF.Sqrt(lengthSquared);
            var v = velocity.ToVector2();
            var comp = MathF.Max(Vector2.Dot(v, away), 0) * away;
            velocity -= comp.ToVector3Xy();
            // Velocity keeps its original direction here because v was captured before the
            // subtraction.
            if (rules.Nudge && comp.LengthSquared() > 0)
            {
                if (v.TryNormalize(out var velDir))
                {
                    var c = collisionVector + nextPosition - position;
                    // dot is the distance along the direction of travel to the point closest to
                    // the other centre; a non-positive value means the other circle lies behind,
                    // so no correction is made.
                    float dot = Vector2.Dot(velDir, c);
                    if (dot > 0)
                    {
                        var dirAmount = dot * velDir;
                        // The perpendicular distance is clamped to the combined radius so that the
                        // square root below never receives a negative value.
                        var dist = Math.Clamp((c - dirAmount).Length(), 0, radius);
                        // This is a chord half-length. With a combined radius of 5 and a
                        // perpendicular distance of 3, height is 4, so contact happens 4 units
                        // before the closest approach along the direction of travel.
                        var height = MathF.Sqrt(radiusSquared - dist * dist);

                        // How far the two objects would need to be apart along this direction.
                        var spacingAmount = dot - height;
                        // Only correct if a very small shift would be fixing it.
                        if (spacingAmount < 1.25f && spacingAmount > -1.25f)
                        {
                            position += velDir * spacingAmount;
                        }
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// <para>Checks if the <see cref="CollisionCircle"/> has collided with (or will collide with) the <paramref name="polygon"/>.</para>
        /// <para>Will automatically deflect the position, velocity, and nextPosition vectors to "resolve" the collision and setup the next collisions.</para>
        /// </summary>
        /// <param name="position">The current position of the collider.</param>
        /// <param name="velocity">The current velocity of the collider.</param>
        /// <param name="nextPosition">The position that will be in when applied. Will test collisions between the original position and this one.</param>
        /// <param name="collisionVector">The vector of collision between nextPosition and the shape after a non-colliding transformation is applied.</param>
        /// <param name="polygon">The other <see cref="CollisionPolygon"/> to check collisions with.</param>
        /// <param name="rules">Rules to change how collisions are resolved.</param>
        /// <returns>True if the item collides with the polygon, false otherwise.</returns>
        public override bool Collide(ref Vector2 position, ref Vector3 velocity, Vector2 nextPosition, Vector2 collisionVector, CollisionPolygon polygon, CollisionRules rules)
        {
            var handleNudge = rules.Nudge;
            // If the entity is traveling approximately at least 0.6 * radius...
            if (Vector2.DistanceSquared(nextPosition, position) > Radius * Radius * 0.36f)
            {
                // Check capsule (polygon->circle) collision first to avoid tunneling
                if (CollideCapsule(ref position, ref velocity, nextPosition, collisionVector, polygon.Points, polygon.Points.Length, rules))
                {
                    return true;
                }

                // Once a fast move has missed the capsule test, the per-edge nudge is turned off
                // so that a large step is not followed by a large snap.
                handleNudge = false;
            }

            bool hit = false;
            var c = nextPosition + collisionVector;

            // Starting from the last vertex closes the polygon, so the edge from the last point
            // back to the first is also tested. An empty Points array would throw here.
            Vector2 previousPoint = polygon.Points[polygon.Points.Length - 1] + c;
            foreach (var point in polygon.Points)
            {
                var p = point + c;
                var seg = p - previousPoint;
                float length = seg.Length();
                // Duplicate consecutive vertices produce zero-length edges and would divide by
                // zero; they are skipped. Skipping also leaves previousPoint unchanged, which is
                // harmless because the points coincide.
                if (length == 0)
                {
                    continue;
                }

                seg /= length;


                Vector2 diff = position - previousPoint;
                Vector2 comp = previousPoint + Math.Clamp(Vector2.Dot(diff, seg), 0, length) * seg;
                var away = position - comp;
                float awayLengthSquared = away.LengthSquared();
                // The line is close enough to collide with the circle (distance less than radius).
                if (awayLengthSquared <= Radius * Radius && awayLengthSquared > 0f)
                {
                    away.Normalize();
                    var v = velocity.ToVector2();

                    // Project circleVel onto away.
                    var velComp = MathF.Min(Vector2.Dot(v, away), 0) * away;
                    velocity -= velComp.ToVector3Xy();

                    // Don't let go once the edge has been hit?
                    if (handleNudge && Vector2.Dot(away, velComp) < 0)
                    {
                        float nudgeAmount = Vector2.Dot(comp + away * Radius - position, away);
                        position += nudgeAmount * away;
                    }

                    hit = true;
                }

                previousPoint = p;
            }

            

            return hit;
        }

        /// <summary>
        /// Checks the movement of the circle, swept as a capsule, against the edges formed by <paramref name="points"/>.
        /// </summary>
        public bool CollideCapsule(ref Vector2 position, ref Vector3 velocity, Vector2 nextPosition, Vector2 collisionVector, Vector2[] points, int pointsLength, CollisionRules rules)
        {
            var p0 = Vector2.Zero;
            // But since we use collisionVector, we need this
            var p1 = nextPosition - position;
            // The ray is expressed relative to the current position: it starts at the origin and
            // ends at the displacement for this step.
            var rayDir = p1 - p0;
            float rayLen = rayDir.Length();
            // Moves shorter than 0.2 units skip the sweep and are left to the per-edge checks.
            if (rayLen < 0.2f)
            {
                return false;
            }
            // The capsule is slightly thinner than the circle, so surfaces the circle is merely
            // touching are not reported as hits along the sweep.
            var capsuleRadius = Radius * 0.95f;
            var rayOffset = collisionVector;
            var p1World = p1 + rayOffset;
            // Here I'm actually using relative p0 and world p1 because we need a point for the very start.
            var previousPoint = p1World + points[pointsLength - 1];

            // Equivalent to ref function's t0
            float tMin = float.MaxValue;
            Vector2 lineStart = Vector2.Zero, lineEnd = Vector2.Zero;
            
            for (int i = 0; i < pointsLength; i++)
            {
                var point = points[i];
                var p = p1World + point;
                // The nearest hit along the ray wins, so only the first edge struck is resolved.
                if (LinearAlgebra.TryFindLineSegmentVsCapsuleIntersection(p0.X, p0.Y, p1.X, p1.Y, previousPoint.X, previousPoint.Y, p.X, p.Y, capsuleRadius, out float localRayT))
                {
                    if (localRayT < tMin)
                    {
                        tMin = localRayT;
                        lineStart = previousPoint;
                        lineEnd = p;
                    }
                }

                previousPoint = p;
            }

            if (tMin < float.MaxValue)
            {
                var surfaceDir = lineEnd - lineStart;
                var surfaceLen = surfaceDir.Length();
                // surfaceLen is not checked here; a zero-length hit edge would divide by zero.
                surfaceDir /= surfaceLen;

                var comp = p0 + tMin * rayDir;
                float projectionAmount = Vector2.Dot(surfaceDir, comp - lineStart);
                projectionAmount = Math.Clamp(projectionAmount, 0, surfaceLen);

                var pt = lineStart + projectionAmount * surfaceDir;
                // Vector from edge to comp point.
                var normal = comp - pt;
                var normalLength = normal.Length();
                if (normalLength > 0.00001f)
                {
                    normal /= normalLength;

                    var v = velocity.ToVector2();
                    // As with polygons, only the velocity component along the negative normal is
                    // cancelled.
                    var diff = MathF.Min(0, Vector2.Dot(v, normal)) * normal;
                    velocity -= diff.ToVector3Xy();

                    // If we are near the point of collision in the direction of the normal, move away.
                    if (rules.Nudge && normalLength > 0.01f && Vector2.Dot(normal, diff) < 0)
                    {
                        // pt is relative to the current position, so its projection onto the
                        // normal plus the radius gives the clearance still needed.
                        float nudgeAmount = Radius + Vector2.Dot(pt, normal);
                        ApplySmartNudge(ref position, v, normal, nudgeAmount);
                    }

                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Applies a nudge to the position that is not orthogonal from the surface, rather
        /// the nudge is stop the situation where the velocity is just back and forth across the toes
        /// of the collider.
        /// </summary>
        /// <param name="position">The entity position.</param>
        /// <param name="velocity">The entity's velocity.</param>
        /// <param name="collisionNormal">The normal of the collision if one exists (Normalized).</param>
        /// <param name="nudgeAmount">How big the nudge should be.</param>
        public static void ApplySmartNudge(ref Vector2 position, Vector2 velocity, Vector2 collisionNormal, float nudgeAmount)
        {
            // If there isn't much to nudge...
            if (nudgeAmount <= 0)
            {
                // A non-positive amount means the circle is already clear of the surface.
                return;
            }
            // The direction we ideally want to nudge in is away from the velocity (so we don't get stuck back into a situation where we need to nudge again?)
            var dir = -velocity.NormalizeReturnSafe();
            // Dot the normalize velocity with the normal? to get info on the nudging direction.
            var d = Vector2.Dot(dir, collisionNormal);
            // The nudge runs opposite to the velocity, scaled by 1 / d so that its component along
            // the normal equals nudgeAmount. With d = 0.5 and an amount of 2, the position moves 4
            // units backwards along the path.
            if (d > 0.1f)
            {
                // Get the cosine length perpendicular (will allow something parallel to the colliision normal here).
                var posDir = dir / d;
                // Adjust the position with this new direction.
                posDir *= nudgeAmount;
                position += posDir;
            }
            else if (d == 0)
            {
                // Otherwise, just nudge the position by the normal.
                position += collisionNormal * nudgeAmount;
            }
        }

        /// <summary>
        /// Checks if the <see cref="CollisionCircle"/> has collided with (or will collide with) the <paramref name="polyLine"/>.
        /// </summary>
        /// <param name="position">The current position of the collider.</param>
        /// <param name="velocity">The current velocity of the collider.</param>
        /// <param name="nextPosition">The position that will be in when applied. Will test collisions between the original position and this one.</param>
        /// <param name="collisionVector">The vector of collision between nextPosition and the shape after a non-colliding transformation is applied.</param>
        /// <param name="polyLine">The other <see cref="CollisionPolyLine"/> to check collisions with.</param>
        /// <param name="rules">Rules to change how collisions are resolved.</param>
        /// <returns>True if the item collides with the polyline, false otherwise.</returns>
        public override bool Collide(ref Vector2 position, ref Vector3 velocity, Vector2 nextPosition, Vector2 collisionVector, CollisionPolyLine polyLine, CollisionRules rules)
        {
            bool hit = false;

            var c = nextPosition + collisionVector;
            // Polylines are open, so the first point only seeds previousPoint and there is no
            // closing edge. An empty Points array would throw.
            Vector2 previousPoint = polyLine.Points[0] + c;
            bool isFirst = true;
            foreach (var point in polyLine.Points)
            {
                if (isFirst)
                {
                    isFirst = false;
                    continue;
                }

                var p = point + c;
                var seg = p - previousPoint;
                float length = seg.Length();
                if (length == 0)
                {
                    continue;
                }

                seg /= length;

                var diff = position - previousPoint;
                var comp = previousPoint + Math.Max(Math.Min(Vector2.Dot(diff, seg), length), 0) * seg;
                var away = position - comp;
                float awayLengthSquared = away.LengthSquared();
                // The line is close enough to collide with the circle (distance less than radius).
                if (awayLengthSquared <= Radius * Radius && awayLengthSquared > 0f)
                {
                    away.Normalize();
                    velocity -= (Math.Min(Vector2.Dot(velocity.ToVector2(), away), 0) * away).ToVector3Xy();

                    // Don't let go once the edge has been hit?
                    if (rules.Nudge)
                    {
                        // Unlike the polygon path, this nudge does not depend on an inward
                        // velocity component, so the centre is moved to one radius from every edge
                        // it touches.
                        position += Vector2.Dot(comp + away * Radius - position, away) * away;
                    }

                    hit = true;
                }

                previousPoint = p;
            }


            return hit;
        }
        /// <summary>
        /// Checks if the <see cref="CollisionCircle"/> has collided with (or will collide with) the <paramref name="entityCollision"/> (regardless of its concrete type).
        /// </summary>
        /// <param name="position">The current position of the collider.</param>
        /// <param name="velocity">The current velocity of the collider.</param>
        /// <param name="nextPosition">The position that will be in when applied. Will test collisions between the original position and this one.</param>
        /// <param name="entityCollision">The other <see cref="CollisionShape"/> to check collisions with.</param>
        /// <param name="collisionVector">The vector of collision between nextPosition and the shape after a non-colliding transformation is applied.</param>
        /// <param name="rules">Rules to change how collisions are resolved.</param>
        /// <returns>True if the item collides with the other shape, false otherwise.</returns>
        public override bool Collide(ref Vector2 position, ref Vector3 velocity, Vector2 nextPosition, CollisionShape entityCollision, Vector2 collisionVector, CollisionRules rules)
        {
            // This is a double dispatch: the other shape picks the overload that takes this
            // circle, so that shape decides how the pair is resolved.
            return entityCollision.Collide(ref position, ref velocity, nextPosition, collisionVector, this, rules);
        }


        /// <summary>
        /// Gets data on the collision between this shape and <paramref name="otherShape"/>, (0,0) is the center of the circle.
        /// </summary>
        /// <param name="collisionVector">The vector from <see cref="CollisionShape"/> A to <see cref="CollisionShape"/> B.</param>
        /// <param name="otherShape">The other <see cref="CollisionShape"/> to check collisions with.</param>
        /// <returns>Some basic data on the collision.</returns>
        public override CollisionData GetCollision(Vector2 collisionVector, CollisionShape otherShape)
        {
            // This dispatches back to the other shape, so the data returned is from its point of
            // view.
            return otherShape.GetCollision(collisionVector, this);
        }

        /// <summary>
        /// Gets data on the collision between this shape and a <paramref name="rectangle"/>, (0,0) is the center of the circle.
        /// </summary>
        /// <param name="collisionVector">The vector from <see cref="CollisionShape"/> A to <see cref="CollisionShape"/> B.</param>
        /// <param name="rectangle">The other <see cref="CollisionRectangle"/> to check collisions with.</param>
        /// <returns>Some basic data on the collision.</returns>
        public override CollisionData GetCollision(Vector2 collisionVector, CollisionRectangle rectangle)
        {
            // Check if the circle's center is inside the rectangle
            var p = collisionVector;
            var clampedPoint = Vector2.Clamp(p, new Vector2(-rectangle.Width, -rectangle.Height), Vector2.Zero);
            if (clampedPoint == p)
            {
                var halfWidths = new Vector2(rectangle.Width / 2f, rectangle.Height / 2f);
                var halfWidthsR = new Vector2(Radius, Radius);

                var circleCenterToDeflect = p + halfWidths;
                // An exact overlap of the centres has no direction, so +X is used as the fixed
                // fallback.
                if (circleCenterToDeflect == default)
                {
                    return new CollisionData(circleCenterToDeflect, Vector2.UnitX, new Vector2(Radius, 0), Radius);
                }

                var d = -circleCenterToDeflect.NormalizeReturnSafe();
                // Only the signs of the direction are kept, so the deflection point lies toward
                // one corner quadrant rather than along the exact direction.
                var dSign = new Vector2(Math.Sign(d.X), Math.Sign(d.Y));

                var tmp = -dSign * halfWidthsR;
                var pt = tmp + circleCenterToDeflect;
                var posDeflect = dSign * (halfWidths + 2 * halfWidthsR) + pt;
                return new CollisionData(circleCenterToDeflect, d, posDeflect, posDeflect.Length());
            }

            // The vector from the closest point of the rectangle to the circle's center.
            Vector2 away = collisionVector - clampedPoint;
            float awayLengthSquared = away.LengthSquared();
            if (awayLengthSquared <= Radius * Radius && awayLengthSquared > 0f)
            {
                float awayLength = away.Length();
                // height is the depth of penetration. With a radius of 5 and the nearest point 3
                // away, height is 2, and posDeflect is away scaled by 2/3.
                float height = Radius - awayLength;
                var posDeflect = away * (height / awayLength);
                return new CollisionData(away, away / awayLength, posDeflect, height);
            }

            return CollisionData.NoCollision;
        }

        /// <summary>
        /// Gets data on the collision between this shape and a <paramref name="circle"/>, (0,0) is the center of the circle.
        /// </summary>
        /// <param name="collisionVector">The vector from <see cref="CollisionShape"/> A to <see cref="CollisionShape"/> B.</param>
        /// <param name="circle">The other <see cref="CollisionCircle"/> to check collisions with.</param>
        /// <returns>Some basic data on the collision.</returns>
        public override CollisionData GetCollision(Vector2 collisionVector, CollisionCircle circle)
        {
            float awayLength = collisionVector.Length();
            // Check if the circle's center is inside (or exactly on boundary of) the other circle
            if (awayLength <= Radius + circle.Radius && awayLength > 0f)
            {
                var collisionDirection = collisionVector / awayLength;
                var columnHeight = Radius + circle.Radius - awayLength;
                // The overlap is the sum of the radii minus the distance. With radii 3 and 4 and a
                // distance of 5, the overlap is 2 and collisionPoint is 2 units along the
                // direction.
                var collisionPoint = collisionDirection * (columnHeight);

                // Note the weird (0,0) places due to the collisionVector relative to this circle being (0,0).
                return new CollisionData(collisionDirection * -circle.Radius, collisionDirection, collisionPoint, columnHeight);
            }
            else if (awayLength == 0f)
            {
                // If another circle is perfectly ontop of this circle, push it in the below random direction by default when resolving.
                double angle = Random.NextDouble() * Math.PI * 2;
                var cd = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
                return new CollisionData(Vector2.Zero, cd, Vector2.Zero, 0f);
            }

            return CollisionData.NoCollision;
        }

        /// <summary>
        /// Gets data on the collision between this shape and a <paramref name="polygon"/>, (0,0) is the first index of the polygon.
        /// </summary>
        /// <param name="circleCenterToPolygonOrigin">The vector from <see cref="CollisionShape"/> A to <see cref="CollisionShape"/> B.</param>
        /// <param name="polygon">The other <see cref="CollisionPolygon"/> to check collisions with.</param>
        /// <returns>Some basic data on the collision.</returns>
        public override CollisionData GetCollision(Vector2 circleCenterToPolygonOrigin, CollisionPolygon polygon)
        {
            Vector2 away = -circleCenterToPolygonOrigin;
            bool outside = false;

            // If the circle's center (this being looked at from the position where the circle's center is the origin) is inside of the polygon.
            outside = LinearAlgebra.PointInPolygon(away, polygon.Points);

            if (outside)
            {
                // A small implementation of a ray-casting algorithm, distance is minimized in a loop.
                (float distanceSquared, Vector2 distanceVector) minDistancePoint = (float.MaxValue, Vector2.Zero);

                // Check for which point is closest to the circle's center.
                Vector2 previousPoint = polygon.Points[polygon.Points.Length - 1];

                foreach (var point in polygon.Points)
                {
                    Vector2 newP = point;

                    // The vector from the previous point of the polygon to the current origin of the polygon.
                    var segment = newP - previousPoint;

                    // Normalized version of the segment representing the previous point to the current point in the shape.
                    float segmentLength = segment.Length();
                    if (segmentLength == 0)
                    {
                        continue;
                    }
                    segment /= segmentLength;

                    Vector2 positionInPolygonSpace = circleCenterToPolygonOrigin + previousPoint;
                    var projectionPoint = Math.Max(Math.Min(Vector2.Dot(-positionInPolygonSpace, segment), segmentLength), 0) * segment;

                    var positionClampedInSegment = positionInPolygonSpace + projectionPoint;
                    float distanceSquared = positionClampedInSegment.LengthSquared();
                    // Point found (the <= is the same thing as circle logic below)... but this is giving the closest segment to use
                    // instead of the circle type giving the direction to move the circle in.
                    if (distanceSquared <= minDistancePoint.distanceSquared)
                    {
                        minDistancePoint = (distanceSquared, positionClampedInSegment);
                    }

                    previousPoint = newP;
                }

                // Collision direction should always be going towards the center, if it doesn't two things could be done...
                // Remove the return of these vectors from Normalize and where it's used...
                // Always ensure direction is facing the inverse of the circleCenterToPolygonOrigin direction?
                var collisionDirection = minDistancePoint.distanceVector.NormalizeReturnSafe();
                // Distance needs to be subtracted from the distance to reach the "surface" group and also pushed 'this' circle away.
                var distance = minDistancePoint.distanceVector.Length() + Radius;

                var collisionPoint = -collisionDirection * (distance);

                return new CollisionData(collisionPoint, collisionDirection, collisionPoint, distance);
            }
            else
            {
                // Standard ray cast collision checks.
                // Slight differences from circle to circle because we're just trace the circle's center
                // across the polygon and getting the first point "close" to the circle's center.
                Vector2 previousPoint = polygon.Points[polygon.Points.Length - 1];
                foreach (var point in polygon.Points)
                {
                    Vector2 newP = point;

                    // The vector from the previous point of the polygon to the current origin of the polygon.
                    var segment = newP - previousPoint;

                    // Normalized version of the segment representing the previous point to the current point in the shape.
                    float segmentLength = segment.Length();
                    if (segmentLength == 0)
                    {
                        continue;
                    }
                    segment /= segmentLength;

                    Vector2 positionInPolygonSpace = circleCenterToPolygonOrigin + previousPoint;
                    var projectionPoint = Math.Max(Math.Min(Vector2.Dot(-positionInPolygonSpace, segment), segmentLength), 0) * segment;

                    var positionClampedInSegment = positionInPolygonSpace + projectionPoint;
                    float distanceSquared = positionClampedInSegment.LengthSquared();
                    // Is using <= here correct?
                    if (distanceSquared <= Radius * Radius && distanceSquared > 0)
                    {
                        var towards = -positionClampedInSegment;
                        float towardsLength = towards.Length();
                        var height = Radius - towardsLength;
                        var posDeflect = positionClampedInSegment * (height / towardsLength);
                        return new CollisionData(positionClampedInSegment, towards / towardsLength, posDeflect, height);
                    }

                    previousPoint = newP;
                }
            }

            return CollisionData.NoCollision;
        }

        /// <summary>
        /// Gets data on the collision between this shape and a <paramref name="polyLine"/>, (0,0) is the first index of the polyline.
        /// </summary>
        /// <param name="circleCenterToPolylineOrigin">The vector from <see cref="CollisionShape"/> A to <see cref="CollisionShape"/> B.</param>
        /// <param name="polyLine">The other <see cref="CollisionPolyLine"/> to check collisions with.</param>
        /// <returns>Some basic data on the collision.</returns>
        public override CollisionData GetCollision(Vector2 circleCenterToPolylineOrigin, CollisionPolyLine polyLine)
        {
            // The first point only seeds previousPoint; segments start from the second point.
            Vector2 previousPoint = polyLine.Points[0];
            bool rightAfterClosePolygonStart = true;

            foreach (var point in polyLine.Points)
            {
                if (rightAfterClosePolygonStart)
                {
                    rightAfterClosePolygonStart = false;
                }
                else
                {
                    Vector2 newP = point;

                    // The vector from the previous point of the polygon to the current origin of the polygon.
                    var segment = newP - previousPoint;

                    // Normalized version of the segment representing the previous point to the current point in the shape.
                    float segmentLength = segment.Length();
                    if (segmentLength == 0)
                    {
                        // A zero-length segment skips the previousPoint update, which is harmless
                        // because the two points are equal.
                        continue;
                    }
                    segment /= segmentLength;

                    Vector2 positionInPolylineSpace = circleCenterToPolylineOrigin + previousPoint;
                    var projectionPoint = Math.Max(Math.Min(Vector2.Dot(-positionInPolylineSpace, segment), segmentLength), 0) * segment;

                    var positionClampedInSegment = positionInPolylineSpace + projectionPoint;
                    float distanceSquared = positionClampedInSegment.LengthSquared();
                    // Is using <= here correct?
                    if (distanceSquared <= Radius * Radius && distanceSquared > 0)
                    {
                        // Collision strategy:
                        // 1. Collision vector is going from the line to the center (line is the subject?).
                        // 2. Collision point is going along that line to the beyond-radius mark of the circle.
                        // 3. Height3D is how far to move the object to reach the collision point from where it started to still try to fix things (max is the only thing changing here?).

                        // Return the collision data:
                        var towards = -positionClampedInSegment;
                        float away = towards.Length();
                        float height = Radius - away;
                        var posDeflect = positionClampedInSegment * (height / away);

                        return new CollisionData(positionClampedInSegment, towards / away, posDeflect, height);
                    }
                    previousPoint = newP;
                }
            }

            return CollisionData.NoCollision;
        }

        /// <summary>
        /// Gets data on the collision between this shape and <paramref name="otherShape"/>, (0,0) is the center of the circle.
        /// </summary>
        /// <param name="collisionVector">The vector from <see cref="CollisionShape"/> A to <see cref="CollisionShape"/> B.</param>
        /// <param name="currentPosToPreviousPos">The vector from the current position to the previous position.</param>
        /// <param name="otherShape">The other <see cref="CollisionShape"/> to check collisions with.</param>
        /// <returns>Some basic data on the collision.</returns>
        public override CollisionData GetCollision(Vector2 collisionVector, Vector2 currentPosToPreviousPos, CollisionShape otherShape)
        {
            return otherShape.GetCollision(collisionVector, currentPosToPreviousPos, this);
        }

        /// <summary>
        /// Gets data on the collision between this shape and a <paramref name="rectangle"/>, (0,0) is the center of the circle.
        /// </summary>
        /// <param name="collisionVector">The vector from <see cref="CollisionShape"/> A to <see cref="CollisionShape"/> B.</param>
        /// <param name="rectangle">The other <see cref="CollisionRectangle"/> to check collisions with.</param>
        /// <returns>Some basic data on the collision.</returns>
        public override CollisionData GetCollision(Vector2 collisionVector, Vector2 currentPosToPreviousPos, CollisionRectangle rectangle)
        {
            // The motion vector is ignored for rectangles; the result matches the static overload.
            return GetCollision(collisionVector, rectangle);
        }

        /// <summary>
        /// Gets data on the collision between this shape and a <paramref name="circle"/>, (0,0) is the center of the circle.
        /// </summary>
        /// <param name="collisionVector">The vector from <see cref="CollisionShape"/> A to <see cref="CollisionShape"/> B.</param>
        /// <param name="currentPosToPreviousPos">The vector from the current position to the previous position.</param>
        /// <param name="circle">The other <see cref="CollisionCircle"/> to check collisions with.</param>
        /// <returns>Some basic data on the collision.</returns>
        public override CollisionData GetCollision(Vector2 collisionVector, Vector2 currentPosToPreviousPos, CollisionCircle circle)
        {
            return GetCollision(collisionVector, circle);
        }

        /// <summary>
        /// Gets data on the collision between this shape and a <paramref name="polygon"/>, (0,0) is the first index of the polygon.
        /// </summary>
        /// <param name="circleCenterToPolygonOrigin">The vector from <see cref="CollisionShape"/> A to <see cref="CollisionShape"/> B.</param>
        /// <param name="currentPosToPreviousPos">The vector from the current position to the previous position.</param>
        /// <param name="polygon">The other <see cref="CollisionPolygon"/> to check collisions with.</param>
        /// <returns>Some basic data on the collision.</returns>
        /// <remarks>For Height3D calculation see <see href="https://www.codingame.com/playgrounds/2041/2d-circle-collisions/collisions-solvingd"/></remarks>
        public override CollisionData GetCollision(Vector2 circleCenterToPolygonOrigin, Vector2 currentPosToPreviousPos, CollisionPolygon polygon)
        {
            Vector2 away = -circleCenterToPolygonOrigin;
            bool outside = false;

            // If the circle's center (this being looked at from the position where the circle's center is the origin) is inside of the polygon.
            outside = LinearAlgebra.PointInPolygon(away, polygon.Points);

            if (outside)
            {
                (int hadTouch, float distanceSquared, Vector2 distanceVector) minDistancePoint = (-1, float.MaxValue, Vector2.Zero);
                Vector2 previousPoint = polygon.Points[polygon.Points.Length - 1];
                // postCol is where the centre was before the move, in the same frame as away, so
                // the segment postCol to away is the path the centre travelled.
                Vector2 postCol = away + currentPosToPreviousPos;

                foreach (var point in polygon.Points)
                {
                    Vector2 currentPoint = point;
                   
                    int hadTouch = 0;
                    if (LinearAlgebra.LineSegmentIntersection(postCol.X, postCol.Y, away.X, away.Y, previousPoint.X, previousPoint.Y, currentPoint.X, currentPoint.Y))
                        hadTouch = 1;

                    // Once any edge has crossed the path, edges that did not cross it are skipped
                    // before their distance is computed.
                    if (minDistancePoint.hadTouch > hadTouch)
                    {
                        previousPoint = currentPoint;
                        continue;
                    }

                    var segment = currentPoint - previousPoint;

                    // Normalized version of the segment representing the previous point to the current point in the shape.
                    float segmentLength = segment.Length();
                    if (segmentLength == 0)
                    {
                        // This continue skips the previousPoint update, unlike the skip for
                        // non-crossing edges above.
                        continue;
                    }
                    segment /= segmentLength;

                    Vector2 positionInPolygonSpace = circleCenterToPolygonOrigin + previousPoint;
                    var projectionPoint = Math.Max(Math.Min(Vector2.Dot(-positionInPolygonSpace, segment), segmentLength), 0) * segment;

                    var positionClampedInSegment = positionInPolygonSpace + projectionPoint;
                    float distanceSquared = positionClampedInSegment.LengthSquared();
                    // Point found (the <= is the same thing as circle logic below)... but this is giving the closest segment to use
                    // instead of the circle type giving the direction to move the circle in.
                    if (hadTouch > minDistancePoint.hadTouch || (hadTouch == minDistancePoint.hadTouch && distanceSquared <= minDistancePoint.distanceSquared))
                    {
                        minDistancePoint = (hadTouch, distanceSquared, positionClampedInSegment);
                    }

                    previousPoint = currentPoint;
                }

                // Collision direction should always be going towards the center, if it doesn't two things could be done...
                // Remove the return of these vectors from Normalize and where it's used...
                // Always ensure direction is facing the inverse of the circleCenterToPolygonOrigin direction?
                var collisionDirection = minDistancePoint.distanceVector.NormalizeReturnSafe();
                // Distance needs to be subtracted from the distance to reach the "surface" group and also pushed 'this' circle away.
                var distance = minDistancePoint.distanceVector.Length() + Radius;

                var collisionPoint = -collisionDirection * (distance);

                return new CollisionData(collisionPoint, collisionDirection, collisionPoint, distance);
            }
            else
            {
                // Standard ray cast collision checks.
                // Slight differences from circle to circle because we're just trace the circle's center
                // across the polygon and getting the first point "close" to the circle's center.
                Vector2 previousPoint = polygon.Points[polygon.Points.Length - 1];
                foreach (var point in polygon.Points)
                {
                    Vector2 newP = point;

                    // The vector from the previous point of the polygon to the current origin of the polygon.
                    var segment = newP - previousPoint;

                    // Normalized version of the segment representing the previous point to the current point in the shape.
                    float segmentLength = segment.Length();
                    if (segmentLength == 0)
                    {
                        continue;
                    }
                    segment /= segmentLength;

                    Vector2 positionInPolygonSpace = circleCenterToPolygonOrigin + previousPoint;
                    var projectionPoint = Math.Max(Math.Min(Vector2.Dot(-positionInPolygonSpace, segment), segmentLength), 0) * segment;

                    var positionClampedInSegment = positionInPolygonSpace + projectionPoint;
                    float distanceSquared = positionClampedInSegment.LengthSquared();
                    // Is using <= here correct?
                    if (distanceSquared <= Radius * Radius && distanceSquared > 0)
                    {
                        var towards = -positionClampedInSegment;
                        float towardsLength = towards.Length();
                        var height = Radius - towardsLength;
                        var posDeflect = positionClampedInSegment * (height / towardsLength);
                        return new CollisionData(positionClampedInSegment, towards / towardsLength, posDeflect, height);
                    }

                    previousPoint = newP;
                }
            }

            return CollisionData.NoCollision;
        }

        /// <summary>
        /// Gets data on the collision between this shape and a <paramref name="polyLine"/>, (0,0) is the first index of the polyline.
        /// </summary>
        /// <param name="circleCenterToPolylineOrigin">The vector from <see cref="CollisionShape"/> A to <see cref="CollisionShape"/> B.</param>
        /// <param name="currentPosToPreviousPos">The vector from the current position to the previous position.</param>
        /// <param name="polyLine">The other <see cref="CollisionPolyLine"/> to check collisions with.</param>
        /// <returns>Some basic data on the collision.</returns>
        public override CollisionData GetCollision(Vector2 circleCenterToPolylineOrigin, Vector2 currentPosToPreviousPos, CollisionPolyLine polyLine)
        {
            Vector2 previousPoint = polyLine.Points[0];
            bool rightAfterClosePolygonStart = true;

            foreach (var point in polyLine.Points)
            {
                if (rightAfterClosePolygonStart)
                {
                    rightAfterClosePolygonStart = false;
                }
                else
                {
                    Vector2 newP = point;

                    // The vector from the previous point of the polygon to the current origin of the polygon.
                    var segment = newP - previousPoint;

                    // Normalized version of the segment representing the previous point to the current point in the shape.
                    float segmentLength = segment.Length();
                    if (segmentLength == 0)
                    {
                        continue;
                    }
                    segment /= segmentLength;

                    Vector2 positionInPolylineSpace = circleCenterToPolylineOrigin + previousPoint;
                    var projectionPoint = Math.Max(Math.Min(Vector2.Dot(-positionInPolylineSpace, segment), segmentLength), 0) * segment;

                    var positionClampedInSegment = positionInPolylineSpace + projectionPoint;
                    float distanceSquared = positionClampedInSegment.LengthSquared();
                    // Is using <= here correct?
                    if (distanceSquared <= Radius * Radius && distanceSquared > 0)
                    {
                        // Collision strategy:
                        // 1. Collision vector is going from the line to the center (line is the subject?).
                        // 2. Collision point is going along that line to the beyond-radius mark of the circle.
                        // 3. Height3D is how far to move the object to reach the collision point from where it started to still try to fix things (max is the only thing changing here?).

                        // Return the collision data:
                        var towards = -positionClampedInSegment;
                        float away = towards.Length();
                        float height = Radius - away;
                        var posDeflect = positionClampedInSegment * (height / away);

                        return new CollisionData(positionClampedInSegment, towards / away, posDeflect, height);
                    }
                    previousPoint = newP;
                }
            }

            return CollisionData.NoCollision;
        }


        public override bool Equals(object obj)
        {
            // Height3D, Weight and Radius are compared within 0.00001 rather than exactly, so
            // small float rounding does not break equality. GetHashCode is not overridden here.
            return obj is CollisionCircle other
                // Make sure these are within some reasonable distance to each other.
                && Math.Abs(Height3D - other.Height3D) < 0.00001f
                && Math.Abs(Weight - other.Weight) < 0.00001f
                && Math.Abs(Radius - other.Radius) < 0.00001f;
        }

        public override string ToString() => $"CollisionCircle - Radius: {Radius}";
    }
}

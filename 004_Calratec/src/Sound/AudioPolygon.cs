/*
 * Turns a polygon-shaped sound area into a single moving sound point, re-placing the FMOD event
 * each frame from where the listener stands. When the listener is outside the polygon, the source
 * sits on the nearest point of its edges; when inside, it sits on the listener. Jumps of more than
 * 9 units are smoothed by turning the stored source position around the listener in 10% steps, so
 * the sound drifts along the perimeter instead of snapping.
 */
using System;
using Calratec.Sound.AudioEvent;
using Calratec.World;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Tiled;
using Microsoft.Xna.Framework;

namespace Calratec.Sound
{
    internal class AudioPolygon : AudioSource
    {
        /// <summary>
        /// Vertices are stored relative to Position. The array must be non-empty, because Update
        /// starts from the last vertex and indexing it fails on an empty array.
        /// </summary>
        public readonly Vector2[] Points;
        private Vector3 _sourcePosition;

        public AudioPolygon(AudioEvent.AudioEvent audioEvent, Vector2 position, bool autoPlay, Vector2[] points) : base(audioEvent, position, autoPlay)
        {
            Points = points;

        }

        public override void Update(float dt)
        {
            // Starting from the last vertex closes the loop, so the first pass checks the edge
            // from the last point back to the first.
            var prev = Points[^1] + Position;
            float minDistSquare = 1e10f;
            Vector2 distVec = Position;

            // The listener position is shifted by the current interior world's position, into the
            // same frame the polygon points use.
            var playerPosition = SoundPlayer.ListenerPosition - (OldInteriorWorldHandler.CurrentWorld.Position).ToVector2();
            int intersectCount = 0;
            
            foreach (var pointRelative in Points)
            {
                var point = pointRelative + Position;
                var wall = point - prev;
                var wallLenth = wall.Length();
                // Duplicate consecutive vertices give a zero-length edge, which would divide by
                // zero when normalising below, so that edge is skipped.
                if (wallLenth == 0)
                {
                    prev = point;
                    continue;
                }
                
                wall/= wallLenth;
                
                var playerFromPrev = playerPosition - prev;
                // Projects the listener onto the edge and clamps the result to [0, length]. For
                // example, the edge (10,0)->(10,10) with the listener at (15,5) gives t 5, closest
                // (10,5) and dist (5,0).
                var t = Math.Max(Math.Min(Vector2.Dot(playerFromPrev, wall), wallLenth), 0);
                var closest = prev + t * wall; 
                var dist = playerPosition - closest;
                var distLenthSquare = dist.LengthSquared();

                if (distLenthSquare < minDistSquare)
                {
                    minDistSquare = distLenthSquare;
                    distVec = dist;
                }

                // Casts a ray from (-1000,-1000) to the listener and counts the edges it crosses.
                // An odd count means inside, which assumes that start point lies outside the
                // polygon.
                if (LinearAlgebra.LineSegmentIntersection(prev.X, prev.Y, point.X, point.Y,
                        -1000, -1000, playerPosition.X, playerPosition.Y))
                {
                    intersectCount++;
                }
                prev = point;
            }

            // Outside the polygon, playerPosition minus distVec is the closest edge point, giving
            // (10,5) in the example above.
            Vector3 finalSource;

            if (intersectCount % 2 == 1)
            {
                //We are standing inside
                finalSource = playerPosition.ToVector3Xy();
            }
            else
            {
                //We are standing outside
                finalSource = playerPosition.ToVector3Xy() - distVec.ToVector3Xy();
            }
            // Tether source position to closest point (forms a perimeter)
            if (_sourcePosition == Vector3.Zero)
            {
                // A zero vector counts as not yet placed, so the first update puts the source
                // directly on its target.
                _sourcePosition = finalSource;
            }
            else if ((finalSource - _sourcePosition).Length() > 9)
            {
                // Calculate the difference vectors from the center
                Vector2 originalDifference = finalSource.ToVector2() - playerPosition;
                // Both vectors are measured from the listener, so the smoothing turns around the
                // listener rather than cutting straight across. For example, a stored source at
                // angle 0 with a target at 90 degrees moves to 9 degrees this frame.
                Vector2 targetDifference = _sourcePosition.ToVector2() - playerPosition;

                // Calculate the angle and magnitude for the vectors
                var originalAngle = Math.Atan2(originalDifference.Y, originalDifference.X);
                var originalMagnitude = originalDifference.Length();
                var targetAngle = Math.Atan2(targetDifference.Y, targetDifference.X);
                var targetMagnitude = targetDifference.Length();

                // Angular difference needs to wrap on the interval [-Pi, Pi], it accomplishes this by
                // adding Pi and performing a modulo of 2*Pi, and subtracing back Pi.
                var deltaAngle = MathHelper.WrapAngle((float)(originalAngle - targetAngle));

                // Calculate the new angle and magnitude
                targetAngle += deltaAngle * 0.1f; // Slerp by 10%
                // The distance from the listener also moves 10% of the way, so going from 20
                // toward 10 gives 19.
                targetMagnitude += (originalMagnitude - targetMagnitude) * 0.1f;

                // Update the target position
                _sourcePosition.X = playerPosition.X + (float)Math.Cos(targetAngle) * targetMagnitude;
                _sourcePosition.Y = playerPosition.Y + (float)Math.Sin(targetAngle) * targetMagnitude;
            }
            else
            {
                _sourcePosition = finalSource;
            }

            AudioEvent.SetPosition(_sourcePosition);
            AudioEvent.Update(dt);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Helpers {
    /// <summary>
    /// Results live in static lists that the next call clears and refills. Callers must copy them
    /// before calling again, and calls must not overlap across threads.
    /// </summary>
    public static class FacesToSurfacesHelper {
        private static readonly List<List<IndexedFace>> Surfaces = new();
        private static readonly List<List<int>> Hulls = new();

        private static readonly Dictionary<Vector3, List<IndexedFace>> SimilarFaces = new();
        /// <summary>
        /// Marks an edge shared by two faces of the current surface. Edges not found here count as
        /// outline edges.
        /// </summary>
        private static readonly Dictionary<(int, int), bool> SharedEdges = new();

        /// <summary>
        /// Maps each vertex to its neighbours within the current surface. Duplicate entries are
        /// possible and are tolerated by the walk.
        /// </summary>
        private static readonly Dictionary<int, List<int>> vertexEdges = new();

        public static (List<List<IndexedFace>> surfaces, List<List<int>> hulls) FindSurfaces(
            List<IndexedFace> faces) {
            SimilarFaces.Clear();
            Hulls.Clear();
            Surfaces.Clear();

            //Get all faces sharing the same (roughly) normals
            foreach (var face in faces) {
                // A face that repeats a vertex index has no area and no usable edges, so it is
                // skipped.
                if (face.I1 == face.I2)
                    //invalid face
                    continue;
                if (face.I1 == face.I3)
                    //invalid face
                    continue;
                if (face.I2 == face.I3)
                    //invalid face
                    continue;

                // Rounding to two decimals groups near-equal normals, e.g. (0.004, 1, 0) becomes
                // (0, 1, 0). Normals on either side of a rounding step land in separate groups.
                var roundedNormal = Vector3.Round(face.Normal * 100) / 100;
                if (SimilarFaces.TryGetValue(roundedNormal, out var similarFacesList))
                    similarFacesList.Add(face);
                else
                    SimilarFaces.Add(roundedNormal, new List<IndexedFace> { face });
            }

            //Go over dictionary and compute surfaces, i.e. bunches of faces connected by ajacent edges

            foreach (var faceList in SimilarFaces.Values) {
                //dictionary has a list of faces for each normal; use that as faceList and get connected surfaces as a (1->n) partition.

                var faceList2 = faceList;

                // faceList2 starts out as the dictionary's own list, so that list is consumed
                // here.
                while (faceList2.Count > 0) {
                    // Seeds each surface with the last face, because removing from the end needs
                    // no shifting.
                    var firstFace = faceList2[^1];
                    faceList2.RemoveAt(faceList2.Count - 1);

                    var surface = new List<IndexedFace> { firstFace };

                    //we now iterate (ugh) to check if any of the remaining faces (=faces in faceList2
                    //  that were not yet added to a surface in a previous iteration) has any joint edges with any faces in surface.

                    vertexEdges.Clear();
                    SharedEdges.Clear();

                    vertexEdges.Add(firstFace.I1, new List<int> { firstFace.I2, firstFace.I3 });
                    vertexEdges.Add(firstFace.I2, new List<int> { firstFace.I1, firstFace.I3 });
                    vertexEdges.Add(firstFace.I3, new List<int> { firstFace.I2, firstFace.I1 });

                    var facesAfterTestingCurrentSurface = faceList2;
                    // Passes repeat until one adds nothing, because a face can touch the surface
                    // only through a face that joined later in the same pass.
                    do {
                        faceList2 = facesAfterTestingCurrentSurface;
                        facesAfterTestingCurrentSurface = new List<IndexedFace>();

                        //test all remaining faces if they have connecting edges with the current surface
                        foreach (var otherFace in faceList2) {
                            var hasMatch = false;
                            foreach (var faceInSurface in surface)
                                if (otherFace.SharesEdgeWith(faceInSurface)) {
                                    //if so, add to surface list, else re-add to faceList for next iteration.
                                    surface.Add(otherFace);

                                    var sharedVertexIndices = otherFace.GetSharedVertexIndices(faceInSurface);
                                    // Stored in both directions so lookups ignore edge
                                    // orientation.
                                    SharedEdges[sharedVertexIndices] = true;
                                    SharedEdges[(sharedVertexIndices.Item2, sharedVertexIndices.Item1)] = true;

                                    if (vertexEdges.TryGetValue(otherFace.I1, out var vertexNeighbors)) {
                                        vertexNeighbors.Add(otherFace.I2);
                                        vertexNeighbors.Add(otherFace.I3);
                                    } else {
                                        vertexEdges.Add(otherFace.I1, new List<int> { otherFace.I2, otherFace.I3 });
                                    }

                                    if (vertexEdges.TryGetValue(otherFace.I2, out vertexNeighbors)) {
                                        vertexNeighbors.Add(otherFace.I1);
                                        vertexNeighbors.Add(otherFace.I3);
                                    } else {
                                        vertexEdges.Add(otherFace.I2, new List<int> { otherFace.I1, otherFace.I3 });
                                    }

                                    if (vertexEdges.TryGetValue(otherFace.I3, out vertexNeighbors)) {
                                        vertexNeighbors.Add(otherFace.I2);
                                        vertexNeighbors.Add(otherFace.I1);
                                    } else {
                                        vertexEdges.Add(otherFace.I3, new List<int> { otherFace.I2, otherFace.I1 });
                                    }

                                    hasMatch = true;
                                    // The break must follow surface.Add, because continuing to
                                    // enumerate a List after adding to it throws.
                                    break;
                                }

                            if (!hasMatch) facesAfterTestingCurrentSurface.Add(otherFace);
                        }
                        //if no further matches could be found, no additional check needed
                    } while (!(facesAfterTestingCurrentSurface.Count == faceList2.Count));

                    Surfaces.Add(surface);


                    //Go around the outer edge of the surface to find the outer hull.

                    var hull = new List<int>();
                    //First find an initial edge that does not belong to a polygon.
                    var vertexA = -1;
                    var vertexB = -1;

                    // Any edge not marked shared lies on the boundary, so it is used as the walk's
                    // starting edge.
                    foreach (var outerVertex in vertexEdges) {
                        foreach (var neighborVertex in outerVertex.Value)
                            if (!SharedEdges.ContainsKey((outerVertex.Key, neighborVertex))) {
                                vertexA = outerVertex.Key;
                                vertexB = neighborVertex;

                                break;
                            }

                        if (vertexA != -1) break;
                    }

                    // If every edge is shared, no start exists and the hull stays empty.
                    if (vertexA != -1) {
                        var firstVertex = vertexA;
                        hull.Add(vertexA);
                        var canContinue = true;
                        // Stops on returning to the start, at a dead end, or once the hull has as
                        // many vertices as the surface, which bounds the loop.
                        while (vertexB != firstVertex && canContinue && hull.Count != vertexEdges.Count) {
                            hull.Add(vertexB);

                            canContinue = false;
                            foreach (var neighbor in vertexEdges[vertexB])
                                if (neighbor != vertexA && !SharedEdges.ContainsKey((vertexB, neighbor))) {
                                    vertexA = vertexB;
                                    vertexB = neighbor;
                                    canContinue = true;
                                    break;
                                }
                        }
                    }

                    // Added even when empty, so Hulls[i] always belongs to Surfaces[i].
                    Hulls.Add(hull);
                }
            }

            return (Surfaces, Hulls);
        }
    }
}

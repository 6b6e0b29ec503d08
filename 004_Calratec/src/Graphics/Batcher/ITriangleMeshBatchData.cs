/*
 * Contract exposing a settable IndexedMesh under the lowercase property name mesh.
 */
using DorleZa.Shared.Models;

namespace Calratec.Graphics.Batcher;

public interface ITriangleMeshBatchData
{
    IndexedMesh mesh { get; set; }
}

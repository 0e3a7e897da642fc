/*
 * Picks a two-dimensional or three-dimensional grid for a mesh batcher.
 */
using UnityEngine;

public enum MeshBatcherGridType
{
    Grid2D,
    Grid3D,
}

/*
 * Plain data: a mesh and its materials per detail level, arrayed per pitbox.
 */
using UnityEngine;

namespace DORNEMEX.Pitboxes
{
    public class PitboxLOD
    {
        public Mesh mesh;
        public Material[] mats;
    }
    public class PitboxGraphics
    {
        public PitboxLOD[] lod_chain;
    }
}

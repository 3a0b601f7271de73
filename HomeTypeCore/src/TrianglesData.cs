/*
 * Holds the three corner points of one triangle, stored exactly as passed to the constructor.
 */
using UnityEngine;

namespace HomeTypeCore
{
    public class TrianglesData 
    {
        public Vector3 v0;
        public Vector3 v1;
        public Vector3 v2;

        public TrianglesData(Vector3 v0, Vector3 v1, Vector3 v2)
        {
            this.v0 = v0;
            this.v1 = v1;
            this.v2 = v2;
        }
    }
}

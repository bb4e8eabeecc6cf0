/*
 * Classifies faces and edges for the mesh types, with None listed first in each enum.
 */
namespace SuperMesh.Enumerations
{
    public enum FaceTypes
    {
        None, Quad, TriangleA, TriangleB
    }

    public enum EdgeTypes
    {
        None, UEdge, VEdge, DiagonalA, DiagonalB
    }
}

using SuperMesh.Enumerations;

// Declare some helpful interfaces

namespace SuperMesh
{
    interface IGetVertex
    {
        /// <summary>
        /// Each implementer sets the meaning and required length of the index array.
        /// </summary>
        SPoint GetVertex(int[] _index);
    }
}

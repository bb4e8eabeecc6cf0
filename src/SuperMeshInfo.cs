using System;
using System.Drawing;
using Grasshopper.Kernel;

namespace SuperMesh
{
    /// <summary>
    /// Grasshopper reads this class for the library's metadata.
    /// </summary>
    public class SuperMeshInfo : GH_AssemblyInfo
    {
        public override string Name => "SuperMesh";

        //Return a 24x24 pixel bitmap to represent this GHA library.
        public override Bitmap Icon => Properties.Resources.SMesh_Create;

        //Return a short string describing the purpose of this GHA library.
        public override string Description => "Tools for pattern-making on NURBS surfaces.";

        /// <summary>
        /// Grasshopper identifies this library by this Guid, so it must stay constant across builds
        /// and unique among loaded assemblies.
        /// </summary>
        public override Guid Id => new Guid("627347b4-a039-483d-b628-4703f8e6fd88");

        //Return a string identifying you or your company.
        public override string AuthorName => "Sample Author";

        //Return a string representing your preferred contact details.
        public override string AuthorContact => "author@mail.example";
    }
}

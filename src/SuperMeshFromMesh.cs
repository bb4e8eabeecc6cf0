using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace SuperMesh
{
    /// <summary>
    /// Builds a SuperMesh from a quad mesh whose faces are stored row by row, U faces per row and V
    /// rows, with A→B running along U and D lying across from A in the next row.
    /// </summary>
    public class SuperMeshFromMesh : GH_Component
    {
        public SuperMeshFromMesh()
            : base("SuperMesh From Mesh", "Mesh-To-SMesh",
                "Constructs a SuperMesh from a simple quad-only Mesh, provided the mesh is constructed in a regular, grid like manner.",
                "SuperMesh", "00-Generation")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "Mesh", "A Quad Mesh, organized in a regular grid manner", GH_ParamAccess.item);
            pManager.AddIntegerParameter("U Count", "U", "Number of faces in U direction", GH_ParamAccess.item);
            pManager.AddIntegerParameter("V Count", "V", "Number of faces in V direction", GH_ParamAccess.item);

        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("SuperMesh", "SMesh", "The Generated SuperMesh", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //Basic function - unpack the quad mesh faces to two lists of vertices - to be read in to a SuperMesh.
            Mesh mesh = new Mesh();
            List<Point3d> points = new List<Point3d>();

            //Get the Data from Grasshopper input params
            int U = 0, V = 0;
            DA.GetData(0, ref mesh);
            DA.GetData(1, ref U);
            DA.GetData(2, ref V);

            //Create a new SuperMesh
            SMesh sMesh = new SMesh(U, V);

            //Unpack faces of the given geometry
            for (int i = 0; i < mesh.Faces.Count; i++)
            {
                // i / U is the face's row and i % U its column, so U must be positive. Each row
                // adds corner A of every face plus B of its last face: U+1 points per row, so U=2,
                // V=3 gives 9 points.
                if (i / U <= V - 1)
                {
                    if (i % U < U - 1)
                    {
                        points.Add(mesh.Vertices[mesh.Faces[i].A]);
                    }
                    else
                    {
                        points.Add(mesh.Vertices[mesh.Faces[i].A]);
                        points.Add(mesh.Vertices[mesh.Faces[i].B]);
                    }
                }
            }

            // The first pass covers only the lower edge of each row, so this pass adds the top
            // boundary from the last row's D corners and final C. That is 3 more points, giving 12
            // = (U+1)(V+1). It must run second so those points end the list.
            for (int i = 0; i < mesh.Faces.Count; i++)
            {
                if (i / U == V - 1)
                {
                    if (i % U < U - 1)
                    {
                        points.Add(mesh.Vertices[mesh.Faces[i].D]);
                    }
                    else
                    {
                        points.Add(mesh.Vertices[mesh.Faces[i].D]);
                        points.Add(mesh.Vertices[mesh.Faces[i].C]);
                    }
                }
            }

            //Add the vertices of the mesh to the structured SuperMesh
            for (int i = 0; i <= U; i++)
            {
                for (int j = 0; j <= V; j++)
                {
                    // points is laid out in rows of U+1, so U+1 is the width passed.
                    sMesh.AddVertex(points[sMesh.StructuredToPlain(new int[2] { i, j }, U + 1)], i, j);
                }
            }

            //Structure the SuperMesh
            sMesh.StructureSuperMesh(0);

            //Output to SuperMesh
            DA.SetData(0, sMesh);

        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("{b7167a44-b8d9-48cc-a6d9-6ff86431bd47}"); }
        }

        public override GH_Exposure Exposure => GH_Exposure.hidden;
    }
}

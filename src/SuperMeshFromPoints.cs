using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace SuperMesh
{
    /// <summary>
    /// Builds a SuperMesh from a flat list of u·v points, where u and v count points rather than
    /// faces.
    /// </summary>
    public class SuperMeshFromPoints : GH_Component
    {
        /// <summary>
        /// The Exposure property controls where in the panel a component icon 
        /// will appear. There are seven possible locations (primary to septenary), 
        /// each of which can be combined with the GH_Exposure.obscure flag, which 
        /// ensures the component will only be visible on panel dropdowns.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        /// <summary>
        /// Initializes a new instance of the SuperMeshFromPoints class.
        /// </summary>
        public SuperMeshFromPoints()
          : base("SuperMeshFromPoints", "Points-To-SMesh",
              "Constructs a SuperMesh Data Structure from a given grid of points",
              "SuperMesh", "00-Generation")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Point Grid","Pts","A list of points arranged in a grid-like manner",GH_ParamAccess.list);
            pManager.AddIntegerParameter("U Count","U","Number of points in U direction",GH_ParamAccess.item);
            pManager.AddIntegerParameter("V Count","V","Number of points in V direction",GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("SuperMesh","SMesh","The Generated SuperMesh",GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Point3d> pts = new List<Point3d>();
            int u = 0;
            int v = 0;

            DA.GetDataList(0,pts);
            DA.GetData(1,ref u);
            // The GetData results are not checked. With nothing connected, u and v stay 0 and the
            // loops below add no vertices.
            DA.GetData(2,ref v);

            // SMesh takes face counts, one fewer than the point counts: 5×4 points give 4×3 faces.
            SMesh smesh = new SMesh(u-1,v-1);

            for (int i = 0; i < u; i++)
            {
                for (int j = 0; j < v; j++)
                {
                    // pts must hold at least u·v points. The width passed is u, the point count
                    // along U.
                    smesh.AddVertex(pts[smesh.StructuredToPlain(new int[] { i,j },u)], i, j);
                }
            }

            smesh.StructureSuperMesh(0);

            DA.SetData(0,smesh);
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => null;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("{a5a29e53-eb77-4ff2-803f-ca6caa16a26c}");
    }
}

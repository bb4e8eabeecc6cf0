using System;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace SuperMesh
{
    /// <summary>
    /// Samples a surface on an evenly spaced parameter grid, giving (U+1)×(V+1) vertices for U×V
    /// faces.
    /// </summary>
    public class SuperMeshFromSurface : GH_Component
    {
        public SuperMeshFromSurface() : base("Create SuperMesh", "SMesh Srf", "Generates a SuperMesh from a NURBS Surface, according to the specified U and V resolutions.",
            "SuperMesh", "01-Basic")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddSurfaceParameter("Surface", "Srf", "Surface to generate a SuperMesh from.", GH_ParamAccess.item);
            pManager.AddIntegerParameter("U Resolution", "U", "Desired number of Faces in U direction. The number of Vertices will be U+1", GH_ParamAccess.item, 10);
            pManager.AddIntegerParameter("V Resolution", "V", "Desired number of Faces in V direction. The number of Vertices will be V+1", GH_ParamAccess.item, 10);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new DataTypes.SMeshParameter(), "SuperMesh", "SMesh", "The Structured SuperMesh", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //Basic function - sample the mesh according to given UV resolutions.

            //Create generic variables to store input
            Surface surface = null;
            // These match the defaults registered on the inputs.
            int U = 10;
            int V = 10;
            System.Collections.Generic.List<Grasshopper.Kernel.Types.GH_Point> points = new System.Collections.Generic.List<Grasshopper.Kernel.Types.GH_Point>();

            //Retrieve the data from the input parameters
            DA.GetData(0, ref surface);
            DA.GetData(1, ref U);
            DA.GetData(2, ref V);

            // With no surface, no output is set.
            if (surface != null)
            {
                //Make the input parameter hidden to clear the canvas - remove preview
                IGH_PreviewObject parameter = (IGH_PreviewObject)Params.Input[0];
                // Hides the input's own preview so only the result is drawn. The flag stays on the
                // parameter after this run.
                parameter.Hidden = true;

                //Retrieve the domain of the input surface
                Interval surfaceDomainU = surface.Domain(0);
                Interval surfaceDomainV = surface.Domain(1);

                //Calculate the step size
                double stepU = (surfaceDomainU.T1 - surfaceDomainU.T0) / U;
                double stepV = (surfaceDomainV.T1 - surfaceDomainV.T0) / V;

                //Create a new SuperMesh
                SMesh sMesh = new SMesh(U, V);

                //Go through the U and V direction, in the surface domain according to the step size
                for (int i = 0; i <= U; i++)
                {
                    for (int j = 0; j <= V; j++)
                    {
                        //Evaluate the surface at the current U and V position, retrieve the point and tangents
                        Point3d p;
                        Vector3d[] derivative = new Vector3d[0];
                        // A derivative count of 0 asks for the point alone.
                        surface.Evaluate(surfaceDomainU.T0 + i * stepU, surfaceDomainV.T0 + j * stepV, 0, out p, out derivative);

                        //Append the retrieved point UV sorted list of vertices in the SuperMesh
                        sMesh.AddVertex(p, i, j);
                    }
                }

                //now structure the SuperMesh
                sMesh.StructureSuperMesh(0);

                //Output to SuperMesh
                DA.SetData(0, sMesh);

            }
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return SuperMesh.Properties.Resources.SMesh_Create;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("{9ad79877-589d-407e-8ad5-9bce81260f66}"); }
        }
    }
}

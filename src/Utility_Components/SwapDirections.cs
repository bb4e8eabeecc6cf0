using Rhino.Geometry;
using Grasshopper.Kernel;
using IO = System.IO;
using System;
using SuperMesh.Properties;

namespace SuperMesh.Utility_Components
{
    
    public class SwapDirections : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the SwapDirections class.
        /// </summary>
        public SwapDirections()
          : base("SwapDirections", "Swap",
              "Swaps the U and V directions of a NURBS surface.",
              "SuperMesh", "Utilities")
        {
        }
        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.tertiary;
            }
        }
        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddSurfaceParameter("Surface", "Srf", "The Surface to Swap", GH_ParamAccess.item);

            
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddSurfaceParameter("Surface", "Srf", "The Swapped Surface", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Surface inputSrf = null;
            DA.GetData(0, ref inputSrf);

            Surface outputSrf = (Surface)inputSrf.Duplicate();

            outputSrf.Transpose(true);

            DA.SetData(0, outputSrf);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.SMesh_Swap_37;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("{9b92f222-2a8f-4be4-b6ca-f7797b275715}"); }
        }

    }
}

using System;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using SuperMesh.Properties;
using IO = System.IO;

namespace SuperMesh.Utility_Components
{
    /// <summary>
    /// Component to convert 2D to 1D indexes.
    /// </summary>
    public class TwoDtoOneD : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the TwoDToOneD class.
        /// </summary>
        public TwoDtoOneD()
          : base("2D index to 1D index", "UV to i",
              "Converts a two dimensional index (u,v) to a oned dimensional index, according to a specified U Count.",
              "SuperMesh", "Utilities")
        {
        }
        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.quarternary;
            }
        }
        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddIntegerParameter("U Index", "U", "The index at U dimension", GH_ParamAccess.item);
            pManager.AddIntegerParameter("V Index", "V", "The index at V dimension", GH_ParamAccess.item);
            // Must be the same U Count used for the 1D to 2D conversion, or the indices will not
            // map back.
            pManager.AddIntegerParameter("U Count", "N", "The total count of items in the U direction", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddIntegerParameter("Index", "i", "The one-dimensional index derving from the 2D coordinates", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            int U = 0;
            int V = 0;
            // Starts at 0, so if U Count cannot be read the result is just U and V has no effect.
            int Ncount = 0;
            DA.GetData(0, ref U);
            DA.GetData(1, ref V);
            DA.GetData(2, ref Ncount);

            // V counts whole rows of U Count items. U 2, V 3, U Count 4 gives 3 * 4 + 2 = 14,
            // which the 1D to 2D component maps back to (2, 3). U is not bounded by U Count: U 5,
            // V 0, U Count 4 gives 5, which maps back to (1, 1).
            int ind = V * Ncount + U;

            DA.SetData(0, ind);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.SMesh_UV_to_i;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("{0c45d6e1-5cde-455a-a87e-9634e66af194}"); }
        }
       
    }
}

using System;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using SuperMesh.Properties;
using IO = System.IO;

namespace SuperMesh.Utility_Components
{
    /// <summary>
    /// Component to convert 1D to 2D indexes
    /// </summary>
    public class OneDtoTwoD : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the OneDToTwoD class.
        /// </summary>
        public OneDtoTwoD()
          : base("1D index to 2D index", "i to UV",
              "Converts an one dimensional index (i)to a two dimensional index (u,v), according to a specified U Count.",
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
            pManager.AddIntegerParameter("Index", "i", "The one dimensional index", GH_ParamAccess.item);
            // Must match the U Count given to the 2D to 1D component, or the two conversions will
            // not map back to the same values.
            pManager.AddIntegerParameter("U Count", "N", "The total count of items in the U direction", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddIntegerParameter("U Index", "U", "The index at U dimension", GH_ParamAccess.item);
            pManager.AddIntegerParameter("V Index", "V", "The index at V dimension", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            int ind = 0;
            // Starts at 1 because GetData leaves the variable untouched when it cannot read the
            // input. With no U Count, U is always 0 and V equals the index.
            int Ncount = 1;
            DA.GetData(0, ref ind);
            DA.GetData(1, ref Ncount);

            // U is the remainder and V the quotient, so items run along U first. Index 14 with U
            // Count 4 gives U 2, V 3. C# division truncates toward zero, so index -1 gives U -1, V
            // 0.
            int U = ind % Ncount;
            int V = ind / Ncount;

            DA.SetData(0, U);
            DA.SetData(1, V);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {

                return Resources.SMesh_i_to_UV;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("{425cf0c3-8f52-4ed1-b9bc-1282851c70cc}"); }
        }
    }
}

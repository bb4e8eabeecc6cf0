using Rhino.Geometry;
using Grasshopper.Kernel;
using IO = System.IO;
using System;
using SuperMesh.Properties;

namespace SuperMesh.Utility_Components
{
  
    /// <summary>
    /// Component that flips the U and/or V parameter direction of a surface and resets both domains
    /// to 0 to 1.
    /// </summary>
    public class ReverseDirections : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the ReverseDirections class.
        /// </summary>
        public ReverseDirections()
          : base("Reverse Directions", "Reverse",
              "Reverses the U and V directions of a NURBS surface.",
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
            pManager.AddSurfaceParameter("Surface", "Srf", "The Surface to Reverse", GH_ParamAccess.item);
            // Both reverse inputs default to true, so an unconnected component reverses both U and
            // V.
            pManager.AddBooleanParameter("Reverse U", "U", "Set to True to reverse U direction", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Reverse V", "V", "Set to True to reverse U direction", GH_ParamAccess.item, true);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddSurfaceParameter("Surface", "Srf", "The Reversed Surface", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Surface inputSrf = null;
            Surface outputSrf = null;
            bool rU = false;
            bool rV = false;
            DA.GetData(0, ref inputSrf);
            DA.GetData(1, ref rU);
            DA.GetData(2, ref rV);

            // Works on a copy so the incoming surface, which other components may share, is left
            // unchanged.
            outputSrf = (Surface)inputSrf.Duplicate();


            if (rU == true)
            {
                // Direction 0 is U and 1 is V. Passing true reverses the copy in place.
                outputSrf.Reverse(0, true);
            }

            if (rV == true)
            {
                outputSrf.Reverse(1, true);
            }

            // This runs after the reversals, so the output domain is always 0 to 1 in both
            // directions, whatever the input domain or which directions were flipped.
            outputSrf.SetDomain(0, new Interval(0, 1));
            outputSrf.SetDomain(1, new Interval(0, 1));

            DA.SetData(0, outputSrf);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.Reverse_38;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("{9b92f222-2a8f-4be4-b6ca-f7797b275784}"); }
        }
    }
}

using System;
using System.Collections.Generic;

using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using IO = System.IO;
using Rhino.Geometry;
using Grasshopper.Kernel.Data;
using Rhino.Collections;
using SuperMesh.Properties;

namespace SuperMesh.Utility_Components
{
 
    /// <summary>
    /// Renumbers the paths of one- or two-level trees into continuous series from 0 without
    /// touching the items.
    /// </summary>
    public class RenumberPaths : GH_Component
    {
        public RenumberPaths()
          : base("Renumber Paths", "Renumber",
              "Changes the path indices of 1D or 2D Data Trees, so that they form continuous series, starting from {0}.\n1D Trees get renumbered in the following order: {0} , {1} , {2} , ... , {N}.\n" +
              "2D Trees get renumbered in the following order: [ {0;0},{0;1},{0;2}...{0;N} ]  ,  [ {1;0},{1;1},{1;2}...{1;N} ]  , ... ,  [ {N;0},{N;1},{N;2}...{N;N} ].\n" +
              "Actual Data are not affected by this operation.",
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
            pManager.AddGenericParameter("SuperMesh Data", "Data", "The Data Tree to renumber.", GH_ParamAccess.tree);

        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("SuperMesh Data", "Data", "The renumbered Data Tree.", GH_ParamAccess.tree);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //Initialize empty Data Trees for Input and Outputs
            GH_Structure<IGH_Goo> Data = new GH_Structure<IGH_Goo>();
            GH_Structure<IGH_Goo> flatData = new GH_Structure<IGH_Goo>();
            
            DA.GetDataTree(0, out Data);

            // Depth comes from the longest path. The first indices of the shortest and longest
            // paths give the range scanned for two-level trees.
            int Dims = Data.Paths[Data.LongestPathIndex()].Indices.Length;  //count of Data Tree dimensions
            int MinIndex = Data.Paths[Data.ShortestPathIndex()].Indices[0]; //minimum index of first dimension
            int MaxIndex = Data.Paths[Data.LongestPathIndex()].Indices[0];  //maximum index of first dimension


            if (Dims == 1)
                {
                // Branches take {0}, {1}, ... in their current order, so {2}, {5}, {9} become {0},
                // {1}, {2}.
                for (int i = 0; i < Data.PathCount; i++)
                {
                    GH_Path Path = new GH_Path(i);
                    flatData.AppendRange(Data.get_Branch(Data.Paths[i]) as List<IGH_Goo>, Path);
                }


            }
                else if (Dims == 2)
                {
                List<GH_Structure<IGH_Goo>> innerData = new List<GH_Structure<IGH_Goo>>();

                // Scans every first index from MinIndex to MaxIndex inclusive, grouping the
                // branches that share it and keying them by their second index.
                for (int i = 0; i <= MaxIndex - MinIndex; i++)
                {
                    GH_Structure<IGH_Goo> tempData = new GH_Structure<IGH_Goo>();

                    for (int j = 0; j < Data.Branches.Count; j++)
                    {
                        if (Data.Paths[j].Indices[0] == i + MinIndex)
                        {
                            tempData.AppendRange(Data.Branches[j], new GH_Path(Data.Paths[j].Indices[1]));
                        }
                    }
                    // Empty groups are dropped so gaps close: first indices 2 and 5 become 0 and
                    // 1.
                    if (tempData.PathCount > 0) innerData.Add(tempData);
                }


            

                    for (int i = 0; i < innerData.Count; i++)
                    {
                        GH_Structure<IGH_Goo> flattenedGroup = innerData[i];


                        for (int j = 0; j < flattenedGroup.PathCount; j++)
                        {
                            // Second indices are renumbered by position within the group, so
                            // {4;7}, {4;9} become {0;0}, {0;1}.
                            GH_Path path = new GH_Path(new int[] { i, j });
                            flatData.AppendRange(flattenedGroup.get_Branch(flattenedGroup.Paths[j]) as List<IGH_Goo>, path
                              );
                        }
                    }
             }
            else if (Dims > 2)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Sorry, can't operate on DataTrees with more than two dimensions ({A} or {A;B}).");
            }

            
            // This always runs, so deeper trees output an empty tree alongside the error.
            DA.SetDataTree(0, flatData);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.SMesh_Renumber_36;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("{4fd0f45a-94df-414c-8c5b-256f96e19d57}"); }
        }

        
    }
}

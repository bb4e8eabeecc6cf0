/*
 * Removes repeated SuperMesh elements from a Grasshopper data tree whose paths have one or two
 * indices. SolveInstance reads the whole tree and drops null items. It then keeps only the first
 * SEdge, SFace or SPoint whose StructuredIndex key has not been seen yet, and drops every other
 * item type. For one-index trees the list of seen keys spans the whole tree and items keep their
 * original paths. For two-index trees branches are grouped by first index, the list restarts for
 * each group, and paths are rebuilt as {group;branch}.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using IO = System.IO;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using SuperMesh.Properties;

namespace SuperMesh.Utility_Components
{

    /// <summary>
    /// Component to remove duplicate vertices, edges and faces
    /// </summary>
    public class RemoveDuplicates : GH_Component
    {
        /// <summary>
        /// Places the component in the second section of its toolbar panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        /// <summary>
        /// Initializes a new instance of the RemoveDuplicates class.
        /// </summary>
        public RemoveDuplicates()
          : base("RemoveDuplicates", "Clean",
              "Quickly remove duplicate Vertices, Edges or Faces.",
              "SuperMesh", "Utilities")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Tree access makes SolveInstance run once with the whole tree, which the grouping by
            // path below relies on.
            pManager.AddGenericParameter("Dirty SuperMesh Data", "Dirty", "The SuperMesh Data Tree to clean-up.", GH_ParamAccess.tree);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Clean SuperMesh Data", "Clean", "SuperMesh Data after duplicate removing operation", GH_ParamAccess.tree);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //Initialize empty Data Trees for Input and Outputs
            GH_Structure<IGH_Goo> Data = new GH_Structure<IGH_Goo>();
            // Holds the input with null items removed; it is used only in the one-index case.
            GH_Structure<IGH_Goo> flatData = new GH_Structure<IGH_Goo>();
            // Collects the kept items; for trees with more than two indices it stays empty and is
            // still written to the output.
            GH_Structure<IGH_Goo> output = new GH_Structure<IGH_Goo>();
            // Keys already kept. List.Contains compares int[] values by reference, not by content,
            // so a key counts as seen only when the same array instance is already in the list.
            List<int[]> IndexList = new List<int[]>();


            DA.GetDataTree(0, out Data);
            

            // Number of indices in the path picked by LongestPathIndex; a tree like {0},{1} gives
            // 1 and {0;0},{0;1} gives 2.
            int Dims = Data.Paths[Data.LongestPathIndex()].Indices.Length;  //count of Data Tree dimensions
            int MinIndex = Data.Paths[Data.ShortestPathIndex()].Indices[0]; //minimum index of first dimension
            int MaxIndex = Data.Paths[Data.LongestPathIndex()].Indices[0];  //maximum index of first dimension

            if (Dims == 1)
            {

                for (int i = 0; i < Data.PathCount; i++)
                {
                    GH_Path Path = Data.Paths[i];
                    foreach (IGH_Goo item in Data.get_Branch(Path))
                    {
                        
                        // Null entries are skipped here, so the type checks below never call
                        // GetType on null.
                        if (item != null)
                            flatData.Append(item, Path);
                    }

                }

                // flatData.Paths[i] and Branches[i] describe the same branch, so each kept item
                // goes back under its source path; a branch left with no kept item does not appear
                // in the output.
                for (int i = 0; i < flatData.Branches.Count; i++)
                {
                    GH_Path path = flatData.Paths[i];
                    List<IGH_Goo> store = flatData.Branches[i];

                    for (int j = 0; j < store.Count; j++)
                    {
                        IGH_Goo item = store[j];
                        int[] checkKey = null;
                        // Exact type comparison: only these three types yield a key, and
                        // subclasses or any other goo leave checkKey null.
                        if (item.GetType() == typeof(SEdge))
                        {
                            SEdge p = (SEdge)item;
                            checkKey = p.StructuredIndex;
                        }
                        else if (item.GetType() == typeof(SFace))
                        {
                            SFace p = (SFace)item;
                            checkKey = p.StructuredIndex;
                        }
                        else if (item.GetType() == typeof(SPoint))
                        {
                            SPoint p = (SPoint)item;
                            checkKey = p.StructuredIndex;
                        }

                        // Items with a null key are dropped; otherwise the first item with a given
                        // key wins, so with keys A, B, A spread over branches {0} and {1}, the
                        // second A is left out.
                        if (!IndexList.Contains(checkKey) && checkKey != null)
                        {
                            IndexList.Add(checkKey);
                            output.Append(item, path);
                        }

                    }
                }


            }
                else if (Dims == 2)
                {


                // One structure per first-index value from MinIndex to MaxIndex, each re-keyed by
                // the second index alone; with MinIndex 2 and MaxIndex 4, paths {2;0},{2;1},{4;0}
                // give groups holding {0},{1}, then nothing, then {0}.
                List<GH_Structure<IGH_Goo>> innerData = new List<GH_Structure<IGH_Goo>>();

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
                    // Empty groups are kept, so the group position i stays equal to the first
                    // index minus MinIndex; in the example above the {4;0} items come out under
                    // {2;0}.
                    innerData.Add(tempData);
                }

                for (int i = 0; i < innerData.Count; i++)
                {
                    GH_Structure<IGH_Goo> rawDataNode = innerData[i];
                    GH_Structure<IGH_Goo> flatDataNode = new GH_Structure<IGH_Goo>();
                    // Restarting the list for each group means duplicates are removed only among
                    // items that share the same first path index, not across groups.
                    IndexList = new List<int[]>();

                    for (int j = 0; j < rawDataNode.PathCount; j++)
                    {
                        GH_Path Path = rawDataNode.Paths[j];
                        foreach (IGH_Goo item in rawDataNode.get_Branch(Path))
                        {

                            if (item != null)
                                flatDataNode.Append(item, Path);
                        }

                    }

                    for (int j = 0; j < flatDataNode.Branches.Count; j++)
                    {
                        // j counts branches within the group after nulls are removed, so second
                        // indices are renumbered from 0 in the order they appear there.
                        GH_Path OutputPath = new GH_Path(new int[] { i, j });
                        List<IGH_Goo> store = flatDataNode.Branches[j];

                        for (int k = 0; k < store.Count; k++)
                        {
                            IGH_Goo item = store[k];
                            int[] checkKey = null;
                            if (item.GetType() == typeof(SEdge))
                            {
                                SEdge p = (SEdge)item;
                                checkKey = p.StructuredIndex;
                            }
                            else if (item.GetType() == typeof(SFace))
                            {
                                SFace p = (SFace)item;
                                checkKey = p.StructuredIndex;
                            }
                            else if (item.GetType() == typeof(SPoint))
                            {
                                SPoint p = (SPoint)item;
                                checkKey = p.StructuredIndex;
                            }

                            if (!IndexList.Contains(checkKey) && checkKey != null)
                            {
                                IndexList.Add(checkKey);
                                output.Append(item, OutputPath);
                            }

                        }
                    }
                }


            }
            else if (Dims > 2)
            {
                // Only an error message is added; the empty output tree is still set below.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Sorry, can't operate on DataTrees with more than two dimensions ({A} or {A;B}).");
            }

                    


            DA.SetDataTree(0, output);

        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.SMesh_Clean;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("508b90c3-78bf-48a8-8a53-a3bc4ff061a8"); }
        }
    }
}

/*
 * Rearranges a Grasshopper data tree into loops by handing each part of it to TreeUtils. The Mode
 * flag chooses StructureByUVIndex or StructureByTreeBranch, and the result then goes through
 * CleanTree. A one-index tree is handled as a whole. A two-index tree is split by its first index,
 * each group is handled on its own, and its result branches are written under {group;branch}. Mode
 * is set from the context menu, which records an undo step and recomputes, and it is saved and
 * restored with the document through Write and Read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Remoting.Messaging;
using System.Windows.Forms;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using IO = System.IO;
using Rhino.Geometry;
using SuperMesh.Properties;

namespace SuperMesh.Utility_Components
{
  
    /// <summary>
    /// Component to convert a 2D data tree into a data tree of loops
    /// </summary>
    public class TreeToLoops : GH_Component
    {
        /// <summary>
        /// Selects the TreeUtils method used in SolveInstance: true for StructureByUVIndex, false
        /// (the default) for StructureByTreeBranch.
        /// </summary>
        public bool Mode = false;
        /// <summary>
        /// Replaced with the input tree on each solve.
        /// </summary>
        public GH_Structure<IGH_Goo> data = new GH_Structure<IGH_Goo>();
        /// <summary>
        /// Places the component in the second section of its toolbar panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        public int ActualColumns;
        public int ActualRows;
        /// <summary>
        /// Initializes a new instance of the TreeToLoops class.
        /// </summary>
        public TreeToLoops()
          : base("Tree To Loops", "ToLoop",
              "Reorganizes a 2-dimensional DataTree structure (rows/columns) into a DataTree of Loops, with the first Loop containing the outermost elements and the last Loop containing the innermost elements.",
              "SuperMesh", "Utilities")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Tree access gives SolveInstance the whole tree in one call, which the split by first
            // index needs.
            pManager.AddGenericParameter("2D Data Tree", "Tree", "The Data Tree to convert.", GH_ParamAccess.tree);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Loop Tree","Loops","The original data reorganized in Loops",GH_ParamAccess.tree);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            
            

            // The status text under the component is set before the input is read, so it shows the
            // mode even when the tree is rejected.
            if (Mode )
            {
                Message = " by UV index";
            }
            else
            {
                Message = "by Tree branch"; //construction of a string to display mode status
            }

            

            data = new GH_Structure<IGH_Goo>();
            DA.GetDataTree(0, out data);

            // The path with the most indices decides the case: one index {A} and two indices {A;B}
            // are handled, and more gives an error.
            int Dims = data.Paths[data.LongestPathIndex()].Indices.Length;  //count of Data Tree dimensions
            int MinIndex = data.Paths[data.ShortestPathIndex()].Indices[0]; //minimum index of first dimension
            int MaxIndex = data.Paths[data.LongestPathIndex()].Indices[0];  //maximum index of first dimension
            
            if (Dims == 1)
            {
                GH_Structure<IGH_Goo> output = new GH_Structure<IGH_Goo>();

                if (Mode)
                {
                    output = TreeUtils.StructureByUVIndex(data);
                }
                else
                {
                    output = TreeUtils.StructureByTreeBranch(data);
                }

                output = TreeUtils.CleanTree(output);
                DA.SetDataTree(0, output);

            }

            else if (Dims == 2)
            {

                GH_Structure<IGH_Goo> output = new GH_Structure<IGH_Goo>();
                List<GH_Structure<IGH_Goo>> innerData = new List<GH_Structure<IGH_Goo>>();

                // Builds one group per first-index value from MinIndex to MaxIndex, each re-keyed
                // by its second index alone; values with no branch still add an empty group, so
                // each group's position i equals its first index minus MinIndex.
                for (int i = 0; i <= MaxIndex - MinIndex; i++)
                {
                    GH_Structure<IGH_Goo> tempData = new GH_Structure<IGH_Goo>();

                    for (int j = 0; j < data.Branches.Count; j++)
                    {
                        if (data.Paths[j].Indices[0] == i + MinIndex)
                        {
                            tempData.AppendRange(data.Branches[j], new GH_Path(data.Paths[j].Indices[1]));
                        }
                    }
                    innerData.Add(tempData);
                }

                for (int i = 0; i < innerData.Count; i++)
                {
                    GH_Structure<IGH_Goo> rawDataNode = innerData[i];
                    GH_Structure<IGH_Goo> convertedData = new GH_Structure<IGH_Goo>();

                    if (Mode)
                    {
                        convertedData = TreeUtils.StructureByUVIndex(rawDataNode);
                    }
                    else
                    {
                        convertedData = TreeUtils.StructureByTreeBranch(rawDataNode);
                    }

                    // CleanTree runs on each group's result before renumbering, so the j counter
                    // below covers only the branches it keeps.
                    convertedData = TreeUtils.CleanTree(convertedData);

                    for (int j = 0; j < convertedData.Branches.Count; j++)
                    {
                        // Branches are renumbered per group; a group whose converted tree has
                        // three branches gives {i;0},{i;1},{i;2}.
                        GH_Path OutputPath = new GH_Path(new int[] { i, j });
                        List<IGH_Goo> temp = convertedData.Branches[j];
                        output.AppendRange(temp, OutputPath);
                    }
                }

                DA.SetDataTree(0, output);
            }
            else if (Dims > 2)
            {
                // No output tree is set in this case.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Sorry, can't operate on DataTrees with more than two dimensions ({A} or {A;B}).");
            }

            // The cast assumes the input parameter is a preview object; because it is hidden on
            // every solve, turning its preview back on lasts only until the next solve.
            var dataParam = (IGH_PreviewObject)Params.Input[0];
            dataParam.Hidden = true;


            
        }




        protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
        {
            // A greyed-out, disabled item that serves as a heading for the two mode choices below.
            ToolStripMenuItem titleItem = Menu_AppendItem(menu, "Loop Creation Method");
            titleItem.ForeColor = System.Drawing.Color.Gray;
            titleItem.CheckOnClick = false;
            titleItem.Enabled = false;

            // The check marks come from the current Mode each time this method fills the menu, so
            // exactly one of the two items shows as checked.
            ToolStripMenuItem uvIndexBasedItem = Menu_AppendItem(menu, "UV index based (Works only with SuperMesh elements)", Menu_UVClicked, true, Mode);
            uvIndexBasedItem.CheckOnClick = true;
            ToolStripMenuItem treeBasedItem = Menu_AppendItem(menu, "DataTree based (Works with any GH Object)", Menu_TreeClicked, true, !Mode);
            treeBasedItem.CheckOnClick = true;
        }
        private void Menu_UVClicked(Object sender, EventArgs e)
        {
            // Recorded before Mode changes, so the undo entry is taken while the old setting is
            // still in place.
            RecordUndoEvent("Loop Creation Method set to UV Index Based");
            Mode = true;
            // Expires the solution and asks for a new one, so the output is rebuilt with the
            // chosen method.
            ExpireSolution(true);
        }
        private void Menu_TreeClicked(Object sender, EventArgs e)
        {
            RecordUndoEvent("Loop Creation Method set to DataTree Based");
            Mode = false;
            ExpireSolution(true);
        }
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            // The key must match the one read back in Read.
            writer.SetBoolean("Mode", Mode);
            return base.Write(writer);
        }
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {

            // Restores the menu choice saved by Write under the same key.
            Mode = reader.GetBoolean("Mode");

            return base.Read(reader);
        }



        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.SMesh_TreeToLoop;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("{fdd98a18-cd34-4009-9a69-84f682f4229c}"); }
        }

       
    }
}

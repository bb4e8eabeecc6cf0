/*
 * Splits a Grasshopper data tree into two output trees by repeating boolean pattern lists over
 * loops of its items. SolveInstance reads the data tree and every pattern input into a pattern
 * tree, then regroups the data into loops through TreeUtils, using the UV-index or tree-branch
 * method that Mode selects. Each loop item goes to TrueData or FalseData by cycling one pattern:
 * loop n uses pattern n modulo the pattern count, and item u uses value u modulo that pattern's
 * length. The context menu sets Mode, Write saves it and Read restores it, and the preview
 * overrides draw from the fields that the last solve filled.
 */
using System;
using System.Collections.Generic;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Parameters;

using Rhino;
using Rhino.Geometry;
using Rhino.Display;
using System.Windows.Forms;
using System.Drawing;
using Grasshopper.GUI;

namespace SuperMesh.Pattern_Making_Components
{
    /// <summary>
    /// Implements IGH_VariableParameterComponent so the user can add or remove pattern inputs after
    /// the data input; every input from index 1 onward is read as a pattern.
    /// </summary>
    public class SuperMeshRadialPattern : GH_Component, IGH_VariableParameterComponent
    {

        public int ActualColumns;
        public int ActualRows;
        /// <summary>
        /// Holds the last input tree after solving; both draw methods look at the type of its first
        /// item to decide how to draw the results.
        /// </summary>
        public GH_Structure<IGH_Goo> data = new GH_Structure<IGH_Goo>();
        /// <summary>
        /// Items whose pattern value was true. It is replaced at the start of each solve and drawn
        /// in WhiteSmoke.
        /// </summary>
        public GH_Structure<IGH_Goo> TrueData = new GH_Structure<IGH_Goo>();
        /// <summary>
        /// Items whose pattern value was false. It is replaced at the start of each solve and drawn
        /// in black.
        /// </summary>
        public GH_Structure<IGH_Goo> FalseData = new GH_Structure<IGH_Goo>();
        private SortedSet<int> ColumnIndices = new SortedSet<int>();
        private SortedSet<int> RowIndices = new SortedSet<int>();

        /// <summary>
        /// True selects UV-index loop building and false selects tree-branch loop building; it
        /// defaults to true and is stored with the document.
        /// </summary>
        public bool Mode = true;


        public SuperMeshRadialPattern()
          : base("SuperMesh Radial Pattern", "Radial Pattern",
              "Converts 2-Dimensional, matrix-like (rows/columns) DataTrees to circular, Loop-like (loop depths/loop indices) DataTrees and generates alternating patterns for each Loop, by repeating the provided boolean pattern samples.\n Works on regular geometry too, by right-clicking and selecting the 'Tree based' loop creation method.",
              "SuperMesh", "03-Pattern")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;


        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("SuperMesh Data", "Data", "The SuperMesh Data Tree to pattern.", GH_ParamAccess.tree);
            // The default {true,false} alternates items within every loop that uses this pattern.
            pManager.AddBooleanParameter("Pattern A", "A", "The first pattern. If no more Patterns are added, this pattern will be applied to every loop of the Data Tree. Zoom In to expose the Zoomable User Interface and add more patterns. ", GH_ParamAccess.list, new bool[] { true, false });
            // The default {false} sends every item of the loops that use this pattern to the False
            // output.
            pManager.AddBooleanParameter("Pattern B", "B", "A pattern for every 2nd row. Zoom In to expose the Zoomable User Interface and add more patterns.", GH_ParamAccess.list, new bool[] { false });
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("True Data", "T", "SuperMesh Data resulting from True values of the pattern", GH_ParamAccess.tree);
            pManager.AddGenericParameter("False Data", "F", "SuperMesh Data resulting from False values of the pattern", GH_ParamAccess.tree);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (Mode)
            {
                Message = "UV based";
            }
            else
            {
                Message = "Tree based";
            }

            // Fresh trees are needed because results are added with Append, which would otherwise
            // pile onto the previous solve's output.
            data = new GH_Structure<IGH_Goo>();
            TrueData = new GH_Structure<IGH_Goo>();
            FalseData = new GH_Structure<IGH_Goo>();
            GH_Structure<GH_Boolean> patternTree = new GH_Structure<GH_Boolean>();

            DA.GetDataTree(0, out data);

            // The depth is the index count of the path the library reports as longest, so paths
            // like {A} give 1 and {A;B} give 2.
            int dataDepth = data.Paths[data.LongestPathIndex()].Indices.Length;

            // The first path indices of the shortest and longest paths bound the loop range that
            // the depth-2 case walks through.
            int minLoopIndex = data.Paths[data.ShortestPathIndex()].Indices[0];
            int maxLoopIndex = data.Paths[data.LongestPathIndex()].Indices[0];

            // Pattern input k is stored at path {k}, so branch 0 of patternTree is Pattern A,
            // branch 1 is Pattern B, and so on.
            for (int k = 1; k < Params.Input.Count; k++)
            {
                List<GH_Boolean> patternList = new List<GH_Boolean>();
                GH_Path pth = new GH_Path(k);
                DA.GetDataList(k, patternList);
                patternTree.AppendRange(patternList, pth);
            }


            // With single-index paths the whole tree is one set of loops, and output paths are
            // just {n}.
            if (dataDepth == 1)
            {
                GH_Structure<IGH_Goo> indexedTreeBranch = new GH_Structure<IGH_Goo>();
                GH_Structure<IGH_Goo> normalizedLoopTree = new GH_Structure<IGH_Goo>();

                if (Mode)
                {
                    indexedTreeBranch = TreeUtils.StructureByUVIndex(data);
                }
                else
                {
                    indexedTreeBranch = TreeUtils.StructureByTreeBranch(data);
                }

                // The branches of the cleaned tree are treated as loops, and n counts them from
                // zero.
                normalizedLoopTree = TreeUtils.CleanTree(indexedTreeBranch);

                for (int n = 0; n < normalizedLoopTree.Branches.Count; n++)
                {
                    GH_Path pth = new GH_Path(n);

                        List<IGH_Goo> normLoop = normalizedLoopTree.Branches[n];
                        // With three patterns, loop 4 uses branch 4 % 3 = 1, which is Pattern B;
                        // with only A, every loop uses A.
                        List<GH_Boolean> temp = patternTree.Branches[n % patternTree.Branches.Count];


                        for (int u = 0; u < normLoop.Count; u++)
                        {
                        // The pattern repeats along the loop. For example, {true,false} over five
                        // items sends items 0, 2 and 4 to True and 1 and 3 to False, while
                        // {true,true,false} sends item 4 to True because 4 % 3 = 1.
                        if (temp[u % temp.Count].Value)
                        {
                            TrueData.Append(normalizedLoopTree.Branches[n][u], pth);
                        }
                        else
                        {
                            FalseData.Append(normalizedLoopTree.Branches[n][u], pth);
                        }
                    }
                }
            }
            else if (dataDepth == 2)
            {
                // For {A;B} trees, each first index A becomes its own sub-tree whose branches are
                // re-keyed by B alone, so every sub-tree can be looped like a depth-1 tree.
                var loopBranches = new List<GH_Structure<IGH_Goo>>();

                for (int k = minLoopIndex; k <= maxLoopIndex; k++)
                {
                    GH_Structure<IGH_Goo> tempTree = new GH_Structure<IGH_Goo>();
                    for (int t = 0; t < data.Branches.Count; t++)
                    {
                        if (data.Paths[t].Indices[0] == k)
                        {
                            // Only the second index survives in the sub-tree path, and branches
                            // with the same A keep their order.
                            tempTree.AppendRange(data.Branches[t], new GH_Path(data.Paths[t].Indices[1]));
                        }
                    }

                    // The sub-tree is added even when no path matched k, so list position j always
                    // equals k minus minLoopIndex.
                    loopBranches.Add(tempTree);
                }


                for (int j = 0; j < loopBranches.Count; j++)
                {
                    var tempLoopTree = loopBranches[j];
                    var loopTreeStructure = new GH_Structure<IGH_Goo>();
                    var normalizedLoopTree = new GH_Structure<IGH_Goo>();

                    if (Mode)
                    {
                        loopTreeStructure = TreeUtils.StructureByUVIndex(tempLoopTree);
                    }
                    else
                    {
                        loopTreeStructure = TreeUtils.StructureByTreeBranch(tempLoopTree);
                    }

                    normalizedLoopTree = TreeUtils.CleanTree(loopTreeStructure);



                    for (int n = 0; n < normalizedLoopTree.Branches.Count; n++)
                    {
                        // The output path is {j;n}, where j is the zero-based sub-tree position
                        // rather than the original first index. Data starting at {3;…} therefore
                        // comes out at {0;…}.
                        GH_Path pth = new GH_Path(new int[] { j, n });

                        List<IGH_Goo> normLoop = normalizedLoopTree.Branches[n];
                        List<GH_Boolean> temp = patternTree.Branches[n % patternTree.Branches.Count];


                        for (int u = 0; u < normLoop.Count; u++)
                        {
                            if (temp[u % temp.Count].Value)
                            {
                                TrueData.Append(normalizedLoopTree.Branches[n][u], pth);
                            }
                            else
                            {
                                FalseData.Append(normalizedLoopTree.Branches[n][u], pth);
                            }
                        }
                    }
                }
            }
            else if (dataDepth > 2)
            {
                // No data is routed in this case, so both outputs are set to the empty trees
                // created above.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Sorry, can't operate on DataTrees with more than two dimensions ({A} or {A;B}).");
            }

            // Hides the input's own preview so that only the coloured True and False results are
            // shown in the viewport.
            IGH_PreviewObject dataParam = (IGH_PreviewObject)Params.Input[0];
            dataParam.Hidden = true;

            DA.SetDataTree(0, TrueData);
            DA.SetDataTree(1, FalseData);





        }

        public bool CanInsertParameter(GH_ParameterSide side, int index)
        {
            // Inserting is allowed only on the input side after index 0, so the data input always
            // stays first.
            if (side == GH_ParameterSide.Input && index > 0) { return true; }
            else { return false; }
        }

        public bool CanRemoveParameter(GH_ParameterSide side, int index)
        {
            // Removal needs more than two inputs and a non-zero index, so the data input and at
            // least one pattern always remain.
            if (side == GH_ParameterSide.Input && Params.Input.Count > 2 && index > 0) { return true; }
            else { return false; }
        }

        /// <summary>
        /// The letter and description come from the current input count, not from the insertion
        /// index. With the default three inputs, a new one gets letter index 1 ('C') and "every 3rd
        /// row"; with four inputs it gets 'D' and "every 4th row".
        /// </summary>
        public IGH_Param CreateParameter(GH_ParameterSide side, int index)
        {
            var param = new Param_Boolean();
            param.Access = GH_ParamAccess.list;

            char[] alphabetLetters = "BCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();
            param.Name = "Pattern " + alphabetLetters[(Params.Input.Count - 2)];
            param.NickName = alphabetLetters[(Params.Input.Count - 2)].ToString();
            if (Params.Input.Count - 2 == 0)
            {
                param.Description = "A pattern for every 2nd row";
            }
            else if (Params.Input.Count - 2 == 1)
            {
                param.Description = "A pattern for every 3rd row";
            }
            else
            {
                param.Description = "A pattern for every " + (Params.Input.Count).ToString() + "th row";
            }

            // Each new pattern starts alternating true and false until the user supplies one.
            param.SetPersistentData(new bool[] { true, false });

            return param;
        }

        public bool DestroyParameter(GH_ParameterSide side, int index)
        {

            return true;
        }

        public void VariableParameterMaintenance()
        {
        }

        protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
        {
            // A disabled grey item acts as a heading above the two mode choices.
            ToolStripMenuItem titleItem = GH_DocumentObject.Menu_AppendItem(menu, "Loop Creation Method");
            titleItem.ForeColor = System.Drawing.Color.Gray;
            titleItem.CheckOnClick = false;
            titleItem.Enabled = false;

            // The checked state of both items mirrors Mode, so exactly one of them shows as
            // checked when the menu opens.
            ToolStripMenuItem uvIndexBasedItem = GH_DocumentObject.Menu_AppendItem(menu, "UV index based (Works only with SuperMesh elements)", Menu_UVClicked, true, Mode);
            uvIndexBasedItem.CheckOnClick = true;
            ToolStripMenuItem treeBasedItem = GH_DocumentObject.Menu_AppendItem(menu, "DataTree based (Works with any GH Object)", Menu_TreeClicked, true, !Mode);
            treeBasedItem.CheckOnClick = true;
        }


        private void Menu_UVClicked(Object sender, EventArgs e)
        {
            // The undo record is taken before Mode changes, and ExpireSolution(true) then
            // re-solves with the new loop method.
            RecordUndoEvent("Loop Creation Method set to UV Index Based");
            Mode = true;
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
            // Mode is stored under the key "Mode" before the base state, and Read looks up the
            // same key.
            writer.SetBoolean("Mode", Mode);
            return base.Write(writer);
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            Mode = reader.GetBoolean("Mode");
            return base.Read(reader);
        }


        protected override System.Drawing.Bitmap Icon => Properties.Resources.SMesh_RadialPattern;

        public override Guid ComponentGuid => new Guid("fdd98a18-cd34-4009-9a69-84f682f4227d");



        /// <summary>
        /// The first item of the first input branch picks the drawing path, and every output item
        /// is then cast to that type. SFace and GH_Mesh results are shaded WhiteSmoke for True and
        /// black for False, at 0.5 transparency.
        /// </summary>
        public override void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            // Checking for emptiness first keeps Branches[0][0] from being read on an empty tree.
            if (!data.IsEmpty && data.Branches[0][0] != null)
            {
                if (data.Branches[0][0].GetType() == typeof(SFace))
                {
                    foreach (SFace f in TrueData.AllData(true))
                    {
                        args.Display.DrawMeshShaded(f.Geometry, new DisplayMaterial(System.Drawing.Color.WhiteSmoke, 0.5));
                    }
                    foreach (SFace f in FalseData.AllData(true))
                    {
                        args.Display.DrawMeshShaded(f.Geometry, new DisplayMaterial(System.Drawing.Color.Black, 0.5));
                    }


                }
                else if (data.Branches[0][0].GetType() == typeof(GH_Mesh))
                {
                    foreach (IGH_Goo goo in TrueData.AllData(true))
                    {
                        Mesh m = ((GH_Mesh)goo).Value;
                        args.Display.DrawMeshShaded(m, new DisplayMaterial(System.Drawing.Color.WhiteSmoke, 0.5));
                    }
                    foreach (IGH_Goo goo in FalseData.AllData(true))
                    {
                        Mesh m = ((GH_Mesh)goo).Value;
                        args.Display.DrawMeshShaded(m, new DisplayMaterial(System.Drawing.Color.Black, 0.5));
                    }
                }
            }
        }
        /// <summary>
        /// Drawing again depends on the first input item's type. Meshes fall back to the base wire
        /// drawing, SFace results get dark-grey wires, and edges and curves are drawn three pixels
        /// thick in the True or False colour.
        /// </summary>
        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            if (!data.IsEmpty && data.Branches[0][0] != null)
            {
                if (data.Branches[0][0].GetType() == typeof(GH_Mesh))
                {
                    base.DrawViewportWires(args);
                }
                if (data.Branches[0][0].GetType() == typeof(SFace))
                {
                    foreach (SFace f in TrueData.AllData(true))
                    {
                        args.Display.DrawMeshWires(f.Geometry, System.Drawing.Color.DarkGray);
                    }
                    foreach (SFace f in FalseData.AllData(true))
                    {
                        args.Display.DrawMeshWires(f.Geometry, System.Drawing.Color.DarkGray);
                    }
                }
                if (data.Branches[0][0].GetType() == typeof(SEdge))
                {
                    foreach (SEdge r in TrueData.AllData(true))
                    {
                        double worldToScreenScale;
                        args.Viewport.GetWorldToScreenScale(r.Geometry.PointAt(0.5), out worldToScreenScale);
                        args.Display.DrawLine(r.Geometry, System.Drawing.Color.WhiteSmoke, 3);
                    }
                    foreach (SEdge r in FalseData.AllData(true))
                    {
                        double worldToScreenScale;
                        args.Viewport.GetWorldToScreenScale(r.Geometry.PointAt(0.5), out worldToScreenScale);
                        args.Display.DrawLine(r.Geometry, System.Drawing.Color.Black, 3);
                    }
                }
                else if (data.Branches[0][0].GetType() == typeof(GH_Curve))
                {
                    foreach (IGH_Goo curvegoo in TrueData.AllData(true))
                    {
                        var curve = ((GH_Curve)curvegoo).Value;
                        args.Display.DrawCurve(curve, System.Drawing.Color.WhiteSmoke, 3);
                    }
                    foreach (IGH_Goo curvegoo in FalseData.AllData(true))
                    {
                        var curve = ((GH_Curve)curvegoo).Value;
                        args.Display.DrawCurve(curve, System.Drawing.Color.Black, 3);
                    }
                }
                else if (data.Branches[0][0].GetType() == typeof(SPoint))
                {

                    foreach (SPoint r in TrueData.AllData(true))
                    {
                        double worldToScreenScale;
                        args.Viewport.GetWorldToScreenScale(r.Location, out worldToScreenScale);
                        // Point size grows with the world-to-screen scale and is clamped to 2–14
                        // pixels. At a scale of 20, 20^1.2 ≈ 36.4 truncates to 36, and 36 / 7 = 5
                        // gives 5 pixels; at a scale of 1, 1 / 7 = 0 is raised to 2.
                        args.Display.DrawPoint(r.Location, PointStyle.Simple, Math.Max((Math.Min((int)Math.Pow(worldToScreenScale, 1.2) / 7, 14)), 2), System.Drawing.Color.WhiteSmoke);
                    }
                    foreach (SPoint r in FalseData.AllData(true))
                    {
                        double worldToScreenScale;
                        args.Viewport.GetWorldToScreenScale(r.Location, out worldToScreenScale);
                        args.Display.DrawPoint(r.Location, PointStyle.Simple, Math.Max((Math.Min((int)Math.Pow(worldToScreenScale, 1.2) / 7, 14)), 2), System.Drawing.Color.Black);
                    }

                }
                else if (data.Branches[0][0].GetType() == typeof(GH_Point))
                {

                    foreach (IGH_Goo goo in TrueData.AllData(true))
                    {
                        // The GH_Point value is wrapped in a Rhino Point so that the sizing and
                        // drawing below can use its Location, as for SPoint.
                        var point = new Rhino.Geometry.Point(((GH_Point)goo).Value);
                        double worldToScreenScale;
                        args.Viewport.GetWorldToScreenScale(point.Location, out worldToScreenScale);
                        args.Display.DrawPoint(point.Location, PointStyle.Simple, Math.Max((Math.Min((int)Math.Pow(worldToScreenScale, 1.2) / 7, 14)), 2), System.Drawing.Color.WhiteSmoke);
                    }
                    foreach (IGH_Goo goo in FalseData.AllData(true))
                    {
                        var point = new Rhino.Geometry.Point(((GH_Point)goo).Value);
                        double worldToScreenScale;
                        args.Viewport.GetWorldToScreenScale(point.Location, out worldToScreenScale);
                        args.Display.DrawPoint(point.Location, PointStyle.Simple, Math.Max((Math.Min((int)Math.Pow(worldToScreenScale, 1.2) / 7, 14)), 2), System.Drawing.Color.Black);
                    }

                }
            }






        }

    }
}

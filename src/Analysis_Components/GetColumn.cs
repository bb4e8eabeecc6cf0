/*
 * Filters a one- or two-level Grasshopper tree of SuperMesh points, edges or faces down to the
 * elements whose first structured index (the U column) equals a given value, or, in Subtractive
 * mode, to those whose U differs. SolveInstance reads the tree and the column number, renames the
 * first input and output after the type of the first item, and rebuilds the branch layout while
 * filtering. It then decides from the output count whether labels are drawn. DrawViewportWires
 * reads the component's own output and draws {U,V} labels when ShowText allows. The Mode flag is
 * toggled through the context menu and stored in the document by Write and Read.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SuperMesh.Enumerations;

namespace SuperMesh.Analysis_Components
{
    /// <summary>
    /// The public fields carry state from SolveInstance to the viewport drawing on the same
    /// instance.
    /// </summary>
    public class GetColumn : GH_Component
    {
        /// <summary>
        /// A new tree is built on each solve; the drawing code reads the output parameter rather
        /// than this field.
        /// </summary>
        public GH_Structure<IGH_Goo> outputdata;
        /// <summary>
        /// Set on each solve from the output count and read by DrawViewportWires; it starts false,
        /// so nothing is labelled before the first solve.
        /// </summary>
        public bool ShowText;
        /// <summary>
        /// Column number compared with StructuredIndex[0]; it is read from input 1 on each solve,
        /// and that input defaults to 0.
        /// </summary>
        public int U = 0;
        public GH_Structure<IGH_Goo> inputdata = new GH_Structure<IGH_Goo>();
        /// <summary>
        /// True means Additive (keep the matching column) and false means Subtractive (keep
        /// everything else); it also sets the component message and the menu checks.
        /// </summary>
        public bool Mode = true;
        public GetColumn() : base("Get SuperMesh Column", "Col", "Get all SuperMesh elements (SPoints, SEdges or SFaces) that belong to a specified Column of the SuperMesh.", "SuperMesh", "03-Pattern") {}
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("SuperMesh Elements", "E", "The SuperMesh Elements to filter", GH_ParamAccess.tree);
            pManager.AddIntegerParameter("Column Index", "U", "The index of the column to get (U number)", GH_ParamAccess.item, 0);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("SuperMesh Elements", "E", "The filtered SuperMesh Elements (SPoints, SEdges or SFaces).", GH_ParamAccess.tree);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The message under the component on the canvas shows the current mode.
            if (Mode) { base.Message = "Additive"; }
            else { base.Message = "Subtractive"; }

            DA.GetDataTree(0, out inputdata);
            DA.GetData(1, ref U);
            outputdata = new GH_Structure<IGH_Goo>();

            // The tree depth is taken from the path returned by LongestPathIndex: 1 for {A} and 2
            // for {A;B}. It picks which filtering branch below runs.
            int PathLength = inputdata.Paths[inputdata.LongestPathIndex()].Indices.Length;
            // The first indices of these two paths bound the group range in the two-level case;
            // both are read even for one-level trees.
            int ShortestIndex = inputdata.Paths[inputdata.ShortestPathIndex()].Indices[0];
            int LongestIndex = inputdata.Paths[inputdata.LongestPathIndex()].Indices[0];

            // Only the first item of the first branch decides the labels, so a mixed tree is
            // labelled after that item; the filter loops below still check the type of each item.
            if (inputdata.Branches[0][0] is SFace)
            {
                Params.Input[0].NickName = "SFaces";
                Params.Input[0].Name = "SuperFaces";
                Params.Input[0].Description = "A 2D Data Tree of SuperFace elements.";
                Params.Output[0].NickName = "SFaces";
                Params.Output[0].Name = "SuperFaces";
                Params.Output[0].Description = "A Column of SuperFace elements.";
            }
            else if (inputdata.Branches[0][0] is SPoint)
            {
                Params.Input[0].NickName = "SPoints";
                Params.Input[0].Name = "SuperPoints";
                Params.Input[0].Description = "A 2D Data Tree of SuperPoint elements.";
                Params.Output[0].NickName = "SPoints";
                Params.Output[0].Name = "SupePoints";
                Params.Output[0].Description = "A Column of SuperPoint elements.";
            }
            if (inputdata.Branches[0][0] is SEdge)
            {
                Params.Input[0].NickName = "SEdges";
                Params.Input[0].Name = "SuperEdges";
                Params.Input[0].Description = "A 2D Data Tree of SuperEdge elements.";
                Params.Output[0].NickName = "SEdges";
                Params.Output[0].Name = "SuperEdges";
                Params.Output[0].Description = "A Column of SuperEdge elements.";
            }

            // One level: each branch is output at path {i}, its position in the tree, so the
            // original path numbers are replaced by 0, 1, 2 and so on.
            if (PathLength == 1)
            {
                for (int i = 0; i < inputdata.Branches.Count; i++)
                {
                    GH_Path path = new GH_Path(i);
                    List<IGH_Goo> goolist = inputdata.Branches[i];
                    for (int j = 0; j < goolist.Count; j++)
                    {
                        IGH_Goo goo = goolist[j];
                        // Comparing with Mode keeps a match in Additive and a non-match in
                        // Subtractive. With U=2, an element at {2,5} gives true==true and is kept
                        // in Additive, but gives true==false and is dropped in Subtractive. Items
                        // of any other type are skipped.
                        if (goo is SFace sface) { if ((sface.StructuredIndex[0] == U) == Mode) { outputdata.Append(sface, path); } }
                        else if (goo is SEdge sedge) { if ((sedge.StructuredIndex[0] == U) == Mode) { outputdata.Append(sedge, path); } }
                        else if (goo is SPoint spoint) { if ((spoint.StructuredIndex[0] == U) == Mode) { outputdata.Append(spoint, path); } }
                    }
                }
            }
            else if (PathLength == 2)
            {
                // Two levels: branches are first put into buckets by their first path index, one
                // bucket for each value from ShortestIndex to LongestIndex.
                List<GH_Structure<IGH_Goo>> groups = new List<GH_Structure<IGH_Goo>>();
                for (int i = ShortestIndex; i <= LongestIndex; i++)
                {
                    GH_Structure<IGH_Goo> group = new GH_Structure<IGH_Goo>();
                    for (int j = 0; j < inputdata.Branches.Count; j++)
                    {
                        // Inside a bucket, a branch is stored under its second index alone, so
                        // branches that share that index end up in one path.
                        if (inputdata.Paths[j].Indices[0] == i)
                        {
                            group.AppendRange(inputdata.Branches[j], new GH_Path(inputdata.Paths[j].Indices[1]));
                        }
                    }
                    // A bucket is added even when no path has that first index, so it still uses
                    // up a number k below.
                    groups.Add(group);
                }

                for (int k = 0; k < groups.Count; k++)
                {
                    GH_Structure<IGH_Goo> group = groups[k];
                    for (int i = 0; i < group.Branches.Count; i++)
                    {
                        // Output paths are renumbered by position: k counts buckets from zero and
                        // i counts branches within the bucket. If the range is 3 to 4, the paths
                        // {3;0}, {3;1} and {4;0} come out as {0;0}, {0;1} and {1;0}.
                        GH_Path path = new GH_Path(k, i);
                        List<IGH_Goo> goolist = group.Branches[i];
                        for (int j = 0; j < goolist.Count; j++)
                        {
                            IGH_Goo goo = goolist[j];
                            if (goo is SFace sface) { if ((sface.StructuredIndex[0] == U) == Mode) { outputdata.Append(sface, path); } }
                            else if (goo is SEdge sedge) { if ((sedge.StructuredIndex[0] == U) == Mode) { outputdata.Append(sedge, path); } }
                            else if (goo is SPoint spoint) { if ((spoint.StructuredIndex[0] == U) == Mode) { outputdata.Append(spoint, path); } }
                        }
                    }
                }
            }
            else if (PathLength > 2) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Sorry, can't operate on DataTrees with more than two dimensions ({A} or {A;B})."); }

            // For a tree with more than two levels, this sets the empty tree created above.
            DA.SetDataTree(0, outputdata);

            // The count is read after SetDataTree, so it is the number of items just output.
            if (Params.Output[0].VolatileDataCount < 500) { ShowText = true; }
            else
            {
                ShowText = false;
                // The note is only added while the component's preview is on.
                if (!Hidden) { AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "Due to the large number of Elements (>500), their UV Index Labels will not be displayed in the Rhino viewport to preserve performance."); }
            }
        }
        protected override System.Drawing.Bitmap Icon => Properties.Resources.SMesh_Column;
        public override Guid ComponentGuid => new Guid("{c8361587-1456-458f-9201-2f2699c13593}");
        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            base.DrawViewportWires(args);
            if (ShowText)
            {
                // Labels come from the output parameter's data, so they match the filtered
                // elements of the last solve.
                foreach (var elem in Params.Output[0].VolatileData.AllData(true))
                {
                    // The type comparison is exact, so an instance of a subclass of SPoint, SEdge
                    // or SFace gets no label.
                    if (elem.GetType() == typeof(SPoint))
                    {
                        SPoint spoint = (SPoint)elem;
                        args.Viewport.GetWorldToScreenScale(spoint.Location, out double pixelsPerUnit);
                        // A label is drawn only when one world unit spans more than 15 pixels at
                        // the element.
                        if (pixelsPerUnit > 15)
                        {
                            // The anchor is moved 0.5 units down in both X and Y from the point.
                            args.Display.Draw2dText("{" + spoint.StructuredIndex[0].ToString() + "," + spoint.StructuredIndex[1].ToString() + "}", Color.Black, new Point3d(spoint.Location.X - 0.5, spoint.Location.Y - 0.5, spoint.Location.Z), true, 12);
                        }
                    }
                    else if (elem.GetType() == typeof(SEdge))
                    {
                        SEdge sedge = (SEdge)elem;
                        args.Viewport.GetWorldToScreenScale(sedge.Geometry.PointAt(0.5), out double pixelsPerUnit);
                        if (pixelsPerUnit > 15)
                        {
                            // U edges are red and shifted 0.3 down in Y, and V edges are green and
                            // shifted 0.3 down in X. Diagonal edges use the same colours with no
                            // shift. Every edge label is anchored at curve parameter 0.5.
                            if (sedge.Direction == EdgeTypes.UEdge) { args.Display.Draw2dText("{" + sedge.StructuredIndex[0].ToString() + "," + sedge.StructuredIndex[1].ToString() + "}", Color.DarkRed, new Point3d(sedge.Geometry.PointAt(0.5).X, sedge.Geometry.PointAt(0.5).Y - 0.3, sedge.Geometry.PointAt(0.5).Z), true, 12); }
                            else if (sedge.Direction == EdgeTypes.VEdge) { args.Display.Draw2dText("{" + sedge.StructuredIndex[0].ToString() + "," + sedge.StructuredIndex[1].ToString() + "}", Color.DarkGreen, new Point3d(sedge.Geometry.PointAt(0.5).X - 0.3, sedge.Geometry.PointAt(0.5).Y, sedge.Geometry.PointAt(0.5).Z), true, 12); }
                            else if (sedge.Direction == EdgeTypes.DiagonalA) { args.Display.Draw2dText("{" + sedge.StructuredIndex[0].ToString() + "," + sedge.StructuredIndex[1].ToString() + "}", Color.DarkRed, new Point3d(sedge.Geometry.PointAt(0.5).X, sedge.Geometry.PointAt(0.5).Y, sedge.Geometry.PointAt(0.5).Z), true, 12); }
                            else if (sedge.Direction == EdgeTypes.DiagonalB) { args.Display.Draw2dText("{" + sedge.StructuredIndex[0].ToString() + "," + sedge.StructuredIndex[1].ToString() + "}", Color.DarkGreen, new Point3d(sedge.Geometry.PointAt(0.5).X, sedge.Geometry.PointAt(0.5).Y, sedge.Geometry.PointAt(0.5).Z), true, 12); }
                        }
                    }
                    else if (elem.GetType() == typeof(SFace))
                    {
                        SFace sface = (SFace)elem;
                        // Face labels sit at the centre of the face's clipping box.
                        args.Viewport.GetWorldToScreenScale(sface.ClippingBox.Center, out double pixelsPerUnit);
                        if (pixelsPerUnit > 15)
                        {
                            int fontcorrection = 0;
                            // The font shrinks on dense meshes. When the smaller vertex count is
                            // above 20, the size drops by a tenth of it, using integer division.
                            // For example, 45 gives 12-4=8, and 150 gives max(-3,1)=1.
                            if (Math.Min(sface.BelongsTo.UCount_Vertices, sface.BelongsTo.VCount_Vertices) > 20) { fontcorrection = (Math.Min(sface.BelongsTo.UCount_Vertices, sface.BelongsTo.VCount_Vertices)) / 10; }
                            args.Display.Draw2dText("{" + sface.StructuredIndex[0].ToString() + "," + sface.StructuredIndex[1].ToString() + "}", Color.DarkBlue, new Point3d(sface.ClippingBox.Center), true, Math.Max(12 - fontcorrection, 1));
                        }
                    }
                }
            }
        }
        protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
        {
            // A disabled grey item works as a heading above the two mode choices; their checks
            // show Mode when the menu opens.
            ToolStripMenuItem modelabel = Menu_AppendItem(menu, "Mode of Selection");
            modelabel.ForeColor = Color.Gray;
            modelabel.CheckOnClick = false;
            modelabel.Enabled = false;
            ToolStripMenuItem itemAdditive = Menu_AppendItem(menu, "Additive", Menu_AdditiveClicked, true, Mode);
            itemAdditive.CheckOnClick = true;
            ToolStripMenuItem itemSubtractive = Menu_AppendItem(menu, "Subtractive", Menu_SubtractiveClicked, true, !Mode);
            itemSubtractive.CheckOnClick = true;
        }
        private void Menu_AdditiveClicked(object sender, EventArgs e)
        {
            // The undo record is taken before Mode changes. ExpireSolution(true) then reruns the
            // solve, so the output and the message follow the new mode.
            RecordUndoEvent("Get Mode set to Additive");
            Mode = true;
            this.ExpireSolution(true);
        }
        private void Menu_SubtractiveClicked(object sender, EventArgs e)
        {
            RecordUndoEvent("Get Mode set to Subtractive");
            Mode = false;
            this.ExpireSolution(true);
        }
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            // Mode is stored under the key "Mode" next to the base component data; Read uses the
            // same key.
            writer.SetBoolean("Mode", Mode);
            return base.Write(writer);
        }
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // Restores the mode saved by Write before the base data is read.
            Mode = reader.GetBoolean("Mode");
            return base.Read(reader);
        }
    }
}

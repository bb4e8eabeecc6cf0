/*
 * Filters a tree of SuperMesh elements (SFaces, SEdges or SPoints) by the second entry of each
 * element's StructuredIndex. In Additive mode it keeps the elements equal to the row index V, and
 * in Subtractive mode it keeps all the others. SolveInstance reads the tree, renames the first
 * input and output after the type of the first element, then walks either a flat {A} tree or a
 * two-level {A;B} tree and appends matches under new paths. It also sets ShowText, which
 * DrawViewportWires reads afterwards to decide whether to draw "{u,v}" labels at the output
 * elements. Mode is toggled from the context menu and saved with the document.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using SuperMesh.Properties;
using Rhino;
using Rhino.Display;
using Grasshopper.Kernel.Parameters;
using System.Drawing;
using Rhino.Geometry;
using Rhino.DocObjects;
using Grasshopper.Kernel.Types;
using Grasshopper;

namespace SuperMesh.Analysis_Components
{
    /// <summary>
    /// Most state lives in public fields that persist between solutions: inputdata and outputdata
    /// are replaced on every solve, V holds the last row index read, ShowText links solving to
    /// drawing, and Mode selects the filter sense.
    /// </summary>
    public class GetRow : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the GetRow class.
        /// </summary>
        public GetRow()
            : base("Get SuperMesh Row", "Row",
                "Get all SuperMesh elements (SPoints, Sedges or SFaces) that belong to a specified Row of the SuperMesh.",
                "SuperMesh", "03-Pattern")
        { }

        /// <summary>
        /// The Exposure property controls where in the panel a component icon 
        /// will appear. There are seven possible locations (primary to septenary), 
        /// each of which can be combined with the GH_Exposure.obscure flag, which 
        /// ensures the component will only be visible on panel dropdowns.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        /// <summary>
        /// Rebuilt from scratch on every SolveInstance call and then passed to the output, so it
        /// never carries elements from an earlier solution.
        /// </summary>
        public GH_Structure<IGH_Goo> outputdata;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Tree access keeps the incoming branch structure, which SolveInstance inspects to
            // choose between the one-level and two-level handling.
            pManager.AddGenericParameter("SuperMesh Elements", "E", "The SuperMesh Elements to filter",
                GH_ParamAccess.tree);
            // Compared against StructuredIndex[1] of each element; it defaults to 0 when nothing
            // is connected.
            pManager.AddIntegerParameter("Row Index", "V", "The index of the row to get (V  number)", GH_ParamAccess.item, 0);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("SuperMesh Elements", "E", "The filtered SuperMesh Elements (SPoints, SEdges or SFaces).", GH_ParamAccess.tree);
        }

        /// <summary>
        /// Set at the end of SolveInstance and read by DrawViewportWires; labels are drawn only
        /// while it is true.
        /// </summary>
        public bool ShowText;

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        public int V = 0;
        /// <summary>
        /// Overwritten by GetDataTree on each solve; the initializer only gives it a value before
        /// the first solution.
        /// </summary>
        public GH_Structure<IGH_Goo> inputdata = new GH_Structure<IGH_Goo>();
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The message under the component shows the current filter sense, so it is visible
            // without opening the menu.
            if (Mode == true)
            {
                Message = "Additive";
            }
            else
            {
                Message = "Subtractive";
            }


            DA.GetDataTree(0, out inputdata);
            DA.GetData(1, ref V);

            outputdata = new GH_Structure<IGH_Goo>();

            // The dimension is taken from the longest path: a tree whose deepest path is {A} is
            // handled as one-level, {A;B} as two-level, and anything deeper is rejected below.
            int dimensions = inputdata.Paths[inputdata.LongestPathIndex()].Indices.Length;

            // min and max bound the first path index used to group branches in the two-level case;
            // min comes from the first index of the shortest path and max from the first index of
            // the longest path.
            int min = inputdata.Paths[inputdata.ShortestPathIndex()].Indices[0];
            int max = inputdata.Paths[inputdata.LongestPathIndex()].Indices[0];


            // Only the first element of the first branch decides the names, so a mixed tree is
            // labelled after whichever type comes first; the names change only the parameter
            // display, while the filtering below checks every element on its own.
            if (inputdata.Branches[0][0] is SFace)
            {
                Params.Input[0].NickName = "SFaces";
                Params.Input[0].Name = "SuperFaces";
                Params.Input[0].Description = "A 2D Data Tree of SuperFace elements.";
                Params.Output[0].NickName = "SFaces";
                Params.Output[0].Name = "SuperFaces";
                Params.Output[0].Description = "A Row of SuperFace elements.";
            }
            else if (inputdata.Branches[0][0] is SPoint)
            {
                Params.Input[0].NickName = "SPoints";
                Params.Input[0].Name = "SuperPoints";
                Params.Input[0].Description = "A 2D Data Tree of SuperPoint elements.";
                Params.Output[0].NickName = "SPoints";
                Params.Output[0].Name = "SupePoints";
                Params.Output[0].Description = "A Row of SuperPoint elements.";
            }

            if (inputdata.Branches[0][0] is SEdge)
            {
                Params.Input[0].NickName = "SEdges";
                Params.Input[0].Name = "SuperEdges";
                Params.Input[0].Description = "A 2D Data Tree of SuperEdge elements.";
                Params.Output[0].NickName = "SEdges";
                Params.Output[0].Name = "SuperEdges";
                Params.Output[0].Description = "A Row of SuperEdge elements.";
            }


            // One-level tree: each input branch i keeps its position as output path {i}, and a
            // branch with no matching elements produces no output branch at all.
            if (dimensions == 1)
            {
                for (int i = 0; i < inputdata.Branches.Count; i++)
                {

                    GH_Path outputpath = new GH_Path(i);
                    List<IGH_Goo> rowElements = inputdata.Branches[i];

                    for (int j = 0; j < rowElements.Count; j++)
                    {
                        IGH_Goo element = rowElements[j];

                        // Elements that are none of the three SuperMesh types fail every test and
                        // are left out of the output.
                        if (element is SFace)
                        {
                            SFace E = (SFace)element;

                            // The comparison result is matched against Mode. With V = 2, an
                            // element at {3,2} gives true, so it is kept when Mode is true
                            // (Additive) and dropped when Mode is false (Subtractive); an element
                            // at {3,1} is handled the opposite way.
                            if ((E.StructuredIndex[1] == V) == Mode) { outputdata.Append(E, outputpath); }

                        }

                        else if (element is SEdge)
                        {
                            SEdge E = (SEdge)element;

                            if ((E.StructuredIndex[1] == V) == Mode) { outputdata.Append(E, outputpath); }
                        }

                        else if (element is SPoint)
                        {
                            SPoint E = (SPoint)element;

                            if ((E.StructuredIndex[1] == V) == Mode) { outputdata.Append(E, outputpath); }
                        }
                    }

                }
            }

            else if (dimensions == 2)
            {
                // Two-level tree: branches are first grouped by their first path index, one group
                // for each value from min to max inclusive, and each branch is re-keyed by its
                // second index inside its group.
                List<GH_Structure<IGH_Goo>> groups = new List<GH_Structure<IGH_Goo>>();

                for (int i = min; i <= max; i++)
                {
                    GH_Structure<IGH_Goo> subtree = new GH_Structure<IGH_Goo>();

                    for (int j = 0; j < inputdata.Branches.Count; j++)
                    {
                        // Each pass over all branches collects those whose first index equals i. A
                        // value of i with no branches still adds an empty group, so group k always
                        // stands for first index min + k.
                        if (inputdata.Paths[j].Indices[0] == i) { subtree.AppendRange(inputdata.Branches[j], new GH_Path(inputdata.Paths[j].Indices[1])); }
                    }

                    groups.Add(subtree);
                }

                for (int i = 0; i < groups.Count; i++)
                {
                    GH_Structure<IGH_Goo> tree = groups[i];

                    for (int j = 0; j < tree.Branches.Count; j++)
                    {
                        // The output path {i;j} uses the group's position and the branch's
                        // position within the group, not the original indices: for min = 2, an
                        // input branch {3;5} that is the first branch of its group lands under
                        // {1;0}.
                        GH_Path outputpath = new GH_Path(new int[2] { i, j });
                        List<IGH_Goo> rowElements = tree.Branches[j];

                        for (int k = 0; k < rowElements.Count; k++)
                        {
                            IGH_Goo element = rowElements[k];

                            if (element is SFace)
                            {
                                SFace E = (SFace)element;

                                if ((E.StructuredIndex[1]) == V == Mode) { outputdata.Append(E, outputpath); }
                            }

                            else if (element is SEdge)
                            {
                                SEdge E = (SEdge)element;

                                if ((E.StructuredIndex[1]) == V == Mode) { outputdata.Append(E, outputpath); }
                            }

                            else if (element is SPoint)
                            {
                                SPoint E = (SPoint)element;

                                if ((E.StructuredIndex[1]) == V == Mode) { outputdata.Append(E, outputpath); }
                            }
                        }

                    }
                }


            }

            else if (dimensions > 2)
            {
                // An error is raised, but the empty outputdata is still set as the output below.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Sorry, can't operate on DataTrees with more than two dimensions ({A} or {A;B}).");
            }


            DA.SetDataTree(0, outputdata);


            // VolatileDataCount counts every item in the output; at 500 or more, labels are turned
            // off, since DrawViewportWires would otherwise draw one text per element on each
            // redraw.
            if (Params.Output[0].VolatileDataCount < 500)
            {
                ShowText = true;
            }
            else
            {
                ShowText = false;
                if (Hidden == false) { AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "Due to the large number of Elements (>500), their UV Index Labels will not be displayed in the Rhino viewport to preserve performance."); }
            }
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.SMesh_Row;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("{af7e0327-73d4-4ec3-af49-575a2a67bc31}");

        /// <summary>
        /// Draws "{first,second}" StructuredIndex labels at the output elements, but only when
        /// ShowText is set and the view is zoomed in far enough at that element.
        /// </summary>
        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            base.DrawViewportWires(args);

            if (ShowText)
            {
                foreach (object item in Params.Output[0].VolatileData.AllData(true))
                {

                    // The types are compared exactly, so an instance of a type derived from SPoint
                    // would get no label.
                    if (item.GetType() == typeof(SPoint))
                    {
                        SPoint point = (SPoint)item;

                        // The ratio is screen pixels per world unit at the given point; labels
                        // appear only above 15, so zoomed-out elements stay unlabelled.
                        args.Viewport.GetWorldToScreenScale(point.Location, out double ScreenWorldRatio);
                        if (ScreenWorldRatio > 15)
                        {

                            // The anchor is offset by half a world unit in X and Y so the label
                            // sits beside the point rather than on top of it.
                            args.Display.Draw2dText("{" + point.StructuredIndex[0].ToString() + "," + point.StructuredIndex[1].ToString() + "}", Color.Black,
                                new Point3d(point.Location.X - 0.5, point.Location.Y - 0.5, point.Location.Z), true, 12);
                        }
                    }

                    if (item.GetType() == typeof(SEdge))
                    {
                        SEdge edge = (SEdge)item;

                        args.Viewport.GetWorldToScreenScale(edge.Geometry.PointAt(0.5), out double ScreenWorldRatio);
                        if (ScreenWorldRatio > 15)
                        {
                            // Labels sit at the edge midpoint. U edges are shifted 0.3 down in Y
                            // and V edges 0.3 left in X, while diagonals stay on the midpoint; U
                            // and diagonal A use dark red, and V and diagonal B use dark green.
                            if (edge.Direction == Enumerations.EdgeTypes.UEdge)
                            {
                                args.Display.Draw2dText("{" + edge.StructuredIndex[0].ToString() + "," + edge.StructuredIndex[1].ToString() + "}", Color.DarkRed,
                                    new Point3d(edge.Geometry.PointAt(0.5).X, edge.Geometry.PointAt(0.5).Y - 0.3, edge.Geometry.PointAt(0.5).Z), true, 12);
                            }

                            else if (edge.Direction == Enumerations.EdgeTypes.VEdge)
                            {
                                args.Display.Draw2dText("{" + edge.StructuredIndex[0].ToString() + "," + edge.StructuredIndex[1].ToString() + "}", Color.DarkGreen,
                                    new Point3d(edge.Geometry.PointAt(0.5).X - 0.3, edge.Geometry.PointAt(0.5).Y, edge.Geometry.PointAt(0.5).Z), true, 12);
                            }

                            else if (edge.Direction == Enumerations.EdgeTypes.DiagonalA)
                            {
                                args.Display.Draw2dText("{" + edge.StructuredIndex[0].ToString() + "," + edge.StructuredIndex[1].ToString() + "}", Color.DarkRed,
                                    new Point3d(edge.Geometry.PointAt(0.5).X, edge.Geometry.PointAt(0.5).Y, edge.Geometry.PointAt(0.5).Z), true, 12);
                            }

                            else if (edge.Direction == Enumerations.EdgeTypes.DiagonalB)
                            {
                                args.Display.Draw2dText("{" + edge.StructuredIndex[0].ToString() + "," + edge.StructuredIndex[1].ToString() + "}", Color.DarkGreen,
                                    new Point3d(edge.Geometry.PointAt(0.5).X, edge.Geometry.PointAt(0.5).Y, edge.Geometry.PointAt(0.5).Z), true, 12);
                            }
                        }


                    }

                    if (item.GetType() == typeof(SFace))
                    {
                        SFace face = (SFace)item;

                        args.Viewport.GetWorldToScreenScale(face.ClippingBox.Center, out double ScreenWorldRatio);
                        if (ScreenWorldRatio > 15)
                        {
                            int offset_inc = 0;
                            // Face labels shrink on dense meshes: when both vertex counts exceed
                            // 20, the font drops by a tenth of the smaller count. For example, 45
                            // by 60 vertices gives offset 4 and size 8, and Math.Max holds the
                            // size at 1 once the smaller count reaches 110.
                            if (Math.Min(face.BelongsTo.UCount_Vertices, face.BelongsTo.VCount_Vertices) > 20) { offset_inc = Math.Min(face.BelongsTo.UCount_Vertices, face.BelongsTo.VCount_Vertices) / 10; }

                            args.Display.Draw2dText("{" + face.StructuredIndex[0].ToString() + "," + face.StructuredIndex[1].ToString() + "}", Color.DarkBlue,
                                new Point3d(face.ClippingBox.Center), true, Math.Max(12 - offset_inc, 1));
                        }
                    }
                }
            }
        }

        #region (de)serialization

        /// <summary>
        /// True keeps elements whose second index equals V, and false keeps all the others; it is
        /// stored as "Mode" by Write and restored by Read.
        /// </summary>
        public bool Mode = true;

        protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
        {
            // A disabled grey item that serves as a heading for the two mode choices below it.
            ToolStripMenuItem selection_textItem = GH_DocumentObject.Menu_AppendItem(menu, "Mode of Selection");
            selection_textItem.ForeColor = Color.Gray;
            selection_textItem.CheckOnClick = false;
            selection_textItem.Enabled = false;

            // The check mark on each item reflects Mode at the time the menu is built.
            ToolStripMenuItem selection_Additive = GH_DocumentObject.Menu_AppendItem(menu, "Additive", this.Menu_AdditiveClicked, true, Mode == true);
            selection_Additive.CheckOnClick = true;

            ToolStripMenuItem selection_Subractive = GH_DocumentObject.Menu_AppendItem(menu, "Subtractive", this.Menu_SubtractiveClicked, true, Mode == false);
            selection_Subractive.CheckOnClick = true;
        }

        private void Menu_AdditiveClicked(object sender, EventArgs e)
        {
            // The undo record is taken before Mode changes, so undo restores the earlier mode;
            // ExpireSolution(true) then recomputes with the new filter.
            RecordUndoEvent("Get Mode set to Additive");

            Mode = true;

            ExpireSolution(true);
        }

        private void Menu_SubtractiveClicked(object sender, EventArgs e)
        {
            RecordUndoEvent("Get Mode set to Subtractive");

            Mode = false;

            ExpireSolution(true);
        }

        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            // Mode is written before the base data and read back in the same order in Read.
            writer.SetBoolean("Mode", Mode);
            return base.Write(writer);
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            Mode = reader.GetBoolean("Mode");
            return base.Read(reader);
        }

        #endregion
    }
}

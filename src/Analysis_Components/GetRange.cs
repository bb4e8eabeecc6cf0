/*
 * Filters a Grasshopper data tree of SuperMesh elements, keeping those whose two-part
 * StructuredIndex falls inside (Additive) or outside (Subtractive) the U and V input intervals.
 * SolveInstance reads the tree and intervals and renames the first input and output after the
 * element type it finds. It then walks either a flat tree of {A} paths or a two-level tree of
 * {A;B} paths and rebuilds the output with renumbered paths. The Mode flag is shared by the
 * context menu handlers, the filter test, the Message text and file serialization. ShowText, set
 * at the end of each solve, decides whether DrawViewportWires labels each output element with its
 * index in the Rhino viewport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Rhino;
using Rhino.Geometry;
using Rhino.Display;

using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Grasshopper.GUI.Gradient;
using Grasshopper.Kernel.Parameters;

using SuperMesh.Enumerations;

namespace SuperMesh.Analysis_Components
{
    public class GetRange : GH_Component
    {
        /// <summary>
        /// Rebuilt from scratch on every solve, so results never carry over between runs.
        /// </summary>
        public GH_Structure<IGH_Goo> outputdata;

        /// <summary>
        /// These defaults are replaced by the U and V inputs, which default to 0 to 5 at
        /// registration; GetData with ref leaves the previous value in place if the read fails.
        /// </summary>
        public Interval U = new Interval();
        public Interval V = new Interval();

        /// <summary>
        /// Set by SolveInstance from the output count and read by DrawViewportWires to decide
        /// whether index labels are drawn.
        /// </summary>
        public bool ShowText = false;

        public GH_Structure<IGH_Goo> inputdata = new GH_Structure<IGH_Goo>();

        /// <summary>
        /// True (Additive) keeps elements inside both intervals; false (Subtractive) keeps elements
        /// that fail that test, that is, outside U or outside V. Write and Read persist it with the
        /// document.
        /// </summary>
        public bool Mode = true;

        /// <summary>
        /// Initializes a new instance of the GetRange class.
        /// </summary>
        public GetRange()
          : base("Get SuperMesh Range", "SRange", "Gets a range of SuperMesh elements (SPoints, Sedges or SFaces) that lie within the specified UV bounds of a SuperMesh DataTree structure.", "SuperMesh", "03-Pattern")
        {
        }

        public override GH_Exposure Exposure
        {
            // Places the component in the secondary group of its panel.
            get { return GH_Exposure.secondary; }
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Tree access is needed because the branch paths decide how elements are grouped and
            // renumbered in the output.
            pManager.AddGenericParameter("SuperMesh Elements", "E", "The SuperMesh Elements to filter", GH_ParamAccess.tree);
            pManager.AddIntervalParameter("U Range", "U", "The domain (min/max) of the columns to retrieve.", GH_ParamAccess.item, new Interval(0, 5));
            pManager.AddIntervalParameter("V Range", "V", "The domain (min/max) of the rows to retrieve", GH_ParamAccess.item, new Interval(0, 5));
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("SuperMesh Elements", "E", "The filtered SuperMesh Elements", GH_ParamAccess.tree);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The Message text under the component is refreshed only when a solve runs, which is
            // why the menu handlers expire the solution after changing Mode.
            if (Mode == true)
            {
                Message = "Additive";
            }
            else
            {
                Message = "Subtractive";
            }

            DA.GetDataTree(0, out inputdata);
            DA.GetData(1, ref U);
            DA.GetData(2, ref V);

            outputdata = new GH_Structure<IGH_Goo>();

            // The index count of the path at LongestPathIndex picks the flat {A} case or the
            // two-level {A;B} case below.
            int dimensions = inputdata.Paths[inputdata.LongestPathIndex()].Indices.Length;
            // The first indices of the shortest and longest paths bound the grouping loop of the
            // two-level case; paths {3;0},{3;1},{4;0} give min 3 and max 4.
            int min = inputdata.Paths[inputdata.ShortestPathIndex()].Indices[0];
            int max = inputdata.Paths[inputdata.LongestPathIndex()].Indices[0];

            // Parameter names follow the type of the first element of the first branch, so the
            // labels describe the whole tree only when it holds one element type.
            if (inputdata.Branches[0][0] is SFace)
            {
                Params.Input[0].NickName = "SFaces";
                Params.Input[0].Name = "SuperFaces";
                Params.Input[0].Description = "A 2D Data Tree of SuperFace elements.";
                Params.Output[0].NickName = "SFaces";
                Params.Output[0].Name = "SuperFaces";
                Params.Output[0].Description = "A subset of SuperFace elements.";
            }
            else if (inputdata.Branches[0][0] is SPoint)
            {
                Params.Input[0].NickName = "SPoints";
                Params.Input[0].Name = "SuperPoints";
                Params.Input[0].Description = "A 2D Data Tree of SuperPoint elements.";
                Params.Output[0].NickName = "SPoints";
                Params.Output[0].Name = "SupePoints";
                Params.Output[0].Description = "A subset SuperPoint elements.";
            }

            if (inputdata.Branches[0][0] is SEdge)
            {
                Params.Input[0].NickName = "SEdges";
                Params.Input[0].Name = "SuperEdges";
                Params.Input[0].Description = "A 2D Data Tree of SuperEdge elements.";
                Params.Output[0].NickName = "SEdges";
                Params.Output[0].Name = "SuperEdges";
                Params.Output[0].Description = "A subset of SuperEdge elements.";
            }

            // 0D - Single dimension
            if (dimensions == 1)
            {
                // Output path {i} is the branch's position in the tree, not its original index, so
                // input paths {5},{7} come out as {0},{1}; a branch whose elements all fail the
                // test yields no output branch.
                for (int i = 0; i < inputdata.Branches.Count; i++)
                {
                    GH_Path newpath = new GH_Path(i);
                    List<IGH_Goo> branch = inputdata.Branches[i];
                    for (int j = 0; j < branch.Count; j++)
                    {
                        IGH_Goo element = branch[j];
                        if (element is SFace)
                        {
                            SFace face = (SFace)element;
                            // The first StructuredIndex is tested against U and the second against
                            // V. Comparing the combined result to Mode keeps matches in Additive
                            // and non-matches in Subtractive. With U and V both 0 to 5, index
                            // {6,2} tests false, so it is kept only when Mode is false.
                            if ((U.IncludesParameter(face.StructuredIndex[0]) && V.IncludesParameter(face.StructuredIndex[1])) == Mode)
                            {
                                outputdata.Append(face, newpath);
                            }
                        }
                        else if (element is SEdge)
                        {
                            SEdge edge = (SEdge)element;
                            if ((U.IncludesParameter(edge.StructuredIndex[0]) && V.IncludesParameter(edge.StructuredIndex[1])) == Mode)
                            {
                                outputdata.Append(edge, newpath);
                            }
                        }
                        else if (element is SPoint)
                        {
                            SPoint point = (SPoint)element;
                            if ((U.IncludesParameter(point.StructuredIndex[0]) && V.IncludesParameter(point.StructuredIndex[1])) == Mode)
                            {
                                outputdata.Append(point, newpath);
                            }
                        }
                    }
                }
            }
            // 1D - Two dimension
            else if (dimensions == 2)
            {
                // One sub-tree per first-index value, holding that value's branches re-keyed by
                // their second index.
                List<GH_Structure<IGH_Goo>> chunks = new List<GH_Structure<IGH_Goo>>();

                // Chunk them into separate GH_Structures
                for (int i = min; i <= max; i++)
                {   
                    GH_Structure<IGH_Goo> currentreturn = new GH_Structure<IGH_Goo>();
                    for (int j = 0; j < inputdata.Branches.Count; j++)
                    {                        
                        if (inputdata.Paths[j].Indices[0] == i)
                        {
                            // Inside a chunk, branches are keyed by their second index alone, so
                            // two branches sharing that index in one chunk are merged into one
                            // branch.
                            currentreturn.AppendRange(inputdata.Branches[j], new GH_Path(inputdata.Paths[j].Indices[1]));
                        }
                    }
                    chunks.Add(currentreturn);
                }

                for (int i = 0; i < chunks.Count; i++)
                {
                    GH_Structure<IGH_Goo> currentbranch = chunks[i];
                    
                    for (int j = 0; j < currentbranch.Branches.Count; j++)
                    {
                        // The output path is {chunk position; branch position within chunk}. Input
                        // {3;0},{3;1},{4;0} gives {0;0},{0;1},{1;0}. A first index with no
                        // branches leaves an empty chunk, so the next chunk's paths skip that
                        // number.
                        GH_Path newpath = new GH_Path(i, j);
                        List<IGH_Goo> branch = currentbranch.Branches[j];
                        for (int k = 0; k < branch.Count; k++)
                        {
                            IGH_Goo element = branch[k];
                            if (element is SFace)
                            {
                                SFace face = (SFace)element;
                                if ((U.IncludesParameter(face.StructuredIndex[0]) && V.IncludesParameter(face.StructuredIndex[1])) == Mode)
                                {
                                    outputdata.Append(face, newpath);
                                }
                            }
                            else if (element is SEdge)
                            {
                                SEdge edge = (SEdge)element;
                                if ((U.IncludesParameter(edge.StructuredIndex[0]) && V.IncludesParameter(edge.StructuredIndex[1])) == Mode)
                                {
                                    outputdata.Append(edge, newpath);
                                }
                            }
                            else if (element is SPoint)
                            {
                                SPoint point = (SPoint)element;
                                if ((U.IncludesParameter(point.StructuredIndex[0]) && V.IncludesParameter(point.StructuredIndex[1])) == Mode)
                                {
                                    outputdata.Append(point, newpath);
                                }
                            }
                        }
                    }

                }
            }
            else if (dimensions > 2)
            {
                // Deeper trees get only this warning, and the output is set to the empty tree
                // built above.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Sorry, can't operate on DataTrees with more than two dimensions ({A} or {A;B}).");
            }

            DA.SetDataTree(0, outputdata);

            // Labels are drawn only when fewer than 500 elements come out. The remark about
            // suppressed labels is added only while the component's preview is not hidden.
            if (Params.Output[0].VolatileDataCount < 500)
            {
                ShowText = true;
            }
            else
            {
                ShowText = false;
                if (!Hidden)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Due to the large number of Elements (>500), their UV Index Labels will not be displayed in the Rhino viewport to preserve performance.");
                }
            }
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.GetRange;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            // Grasshopper uses this GUID to find the component in saved definitions, so changing
            // it stops existing files from locating it.
            get { return new Guid("{c0e3c440-4aec-4e64-b70c-0e7e1db29c86}"); }
        }

        /// <summary>
        /// Draws a text label of each output element's StructuredIndex, colour-coded by element
        /// kind, once the base wires are drawn.
        /// </summary>
        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            base.DrawViewportWires(args);
            if (ShowText)
            {
                // AllData(true) skips null entries; the exact-type checks below mean subclasses of
                // SPoint, SEdge or SFace get no label.
                foreach (var element in Params.Output[0].VolatileData.AllData(true))
                {
                    var type = element.GetType();
                    if (type == typeof(SPoint))
                    {
                        SPoint p = (SPoint)element;
                        Double ModelUnitsPerPixel;
                        // A label is drawn only where the world-to-screen scale at the element
                        // exceeds 15, so labels appear only when the view is zoomed in closely
                        // enough.
                        args.Viewport.GetWorldToScreenScale(p.Location, out ModelUnitsPerPixel);
                        if (ModelUnitsPerPixel > 15)
                        {
                            // Point labels are centred at a spot 0.5 model units left of and below
                            // the point.
                            args.Display.Draw2dText("{" + p.StructuredIndex[0].ToString() + "," + p.StructuredIndex[1].ToString() + "}", System.Drawing.Color.Black, new Point3d(p.Location.X - 0.5, p.Location.Y - 0.5, p.Location.Z), true, 12);
                        }
                    }
                    else if (type == typeof(SEdge))
                    {
                        SEdge e = (SEdge)element;
                        double ModelUnitsPerPixel;
                        args.Viewport.GetWorldToScreenScale(e.Geometry.PointAt(0.5), out ModelUnitsPerPixel);
                        if (ModelUnitsPerPixel > 15)
                        {
                            // U edges are labelled dark red 0.3 units below the edge midpoint and
                            // V edges dark green 0.3 units left of it. Diagonal A edges are dark
                            // red and diagonal B edges dark green, both on the midpoint itself.
                            if (e.Direction == EdgeTypes.UEdge)
                            {
                                args.Display.Draw2dText("{" + e.StructuredIndex[0].ToString() + "," + e.StructuredIndex[1].ToString() + "}", System.Drawing.Color.DarkRed, new Point3d(e.Geometry.PointAt(0.5).X, e.Geometry.PointAt(0.5).Y - 0.3, e.Geometry.PointAt(0.5).Z), true, 12);
                            }
                            else if (e.Direction == EdgeTypes.VEdge)
                            {
                                args.Display.Draw2dText("{" + e.StructuredIndex[0].ToString() + "," + e.StructuredIndex[1].ToString() + "}", System.Drawing.Color.DarkGreen, new Point3d(e.Geometry.PointAt(0.5).X - 0.3, e.Geometry.PointAt(0.5).Y, e.Geometry.PointAt(0.5).Z), true, 12);
                            }
                            else if (e.Direction == EdgeTypes.DiagonalA)
                            {
                                args.Display.Draw2dText("{" + e.StructuredIndex[0].ToString() + "," + e.StructuredIndex[1].ToString() + "}", System.Drawing.Color.DarkRed, new Point3d(e.Geometry.PointAt(0.5).X, e.Geometry.PointAt(0.5).Y, e.Geometry.PointAt(0.5).Z), true, 12);
                            }
                            else if (e.Direction == EdgeTypes.DiagonalB)
                            {
                                args.Display.Draw2dText("{" + e.StructuredIndex[0].ToString() + "," + e.StructuredIndex[1].ToString() + "}", System.Drawing.Color.DarkGreen, new Point3d(e.Geometry.PointAt(0.5).X, e.Geometry.PointAt(0.5).Y, e.Geometry.PointAt(0.5).Z), true, 12);
                            }
                        }
                    }
                    else if (type == typeof(SFace))
                    {
                        SFace f = (SFace)element;
                        Double ModelUnitsPerPixel;
                        args.Viewport.GetWorldToScreenScale(f.ClippingBox.Center, out ModelUnitsPerPixel);
                        if (ModelUnitsPerPixel > 15)
                        {
                            // Font size shrinks on dense meshes. When the smaller vertex count of
                            // the owning mesh exceeds 20, size is 12 minus a tenth of it, floored
                            // at 1. For 50 by 80 vertices: 50 / 10 = 5, size 7; for 150 the result
                            // -3 is clamped to 1.
                            int TextScale = 0;
                            if (Math.Min(f.BelongsTo.UCount_Vertices, f.BelongsTo.VCount_Vertices) > 20)
                            {
                                TextScale = Math.Min(f.BelongsTo.UCount_Vertices, f.BelongsTo.VCount_Vertices) / 10;
                            }
                            args.Display.Draw2dText("{" + f.StructuredIndex[0].ToString() + "," + f.StructuredIndex[1].ToString() + "}", System.Drawing.Color.DarkBlue, new Point3d(f.ClippingBox.Center), true, Math.Max(12 - TextScale, 1));
                        }
                    }
                }
            }
        }

        protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
        {
            // A disabled grey item serves as a heading. The two items after it act as a pair whose
            // checked states are taken from Mode each time the menu is built.
            ToolStripMenuItem header = GH_DocumentObject.Menu_AppendItem(menu, "Mode of Selection");
            header.ForeColor = System.Drawing.Color.Gray;
            header.CheckOnClick = false;
            header.Enabled = false;
            ToolStripMenuItem additive = GH_DocumentObject.Menu_AppendItem(menu, "Additive", new EventHandler(Menu_AdditiveClicked), true, Mode);
            additive.CheckOnClick = true;
            ToolStripMenuItem subtractive = GH_DocumentObject.Menu_AppendItem(menu, "Subtractive", new EventHandler(Menu_SubtractiveClicked), true, !Mode);
            subtractive.CheckOnClick = true;
        }

        private void Menu_AdditiveClicked(object sender, EventArgs e)
        {
            // Undo is recorded before Mode changes so that undoing restores the prior mode;
            // ExpireSolution(true) reruns the solve so the output and Message reflect the new
            // mode.
            RecordUndoEvent("Get Mode set to Additive");
            Mode = true;
            ExpireSolution(true);

        }

        private void Menu_SubtractiveClicked(object sender, EventArgs e)
        {
            // Same order as the Additive handler: record undo, change Mode, then recompute.
            RecordUndoEvent("Get Mode set to Subtractive");
            Mode = false;
            ExpireSolution(true);
        }

        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            // The "Mode" key must match the one used in Read, or saved files reopen without their
            // selection mode.
            writer.SetBoolean("Mode", Mode);
            return base.Write(writer);
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // Mode is restored before the base class reads the rest of the component's saved
            // state.
            Mode = reader.GetBoolean("Mode");
            return base.Read(reader);
        }
    }
}

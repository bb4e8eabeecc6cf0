/*
 * Rotates the items in each branch of a Grasshopper data tree by an amount that grows with the
 * branch's position, so the first branch stays put, the next moves by the shift, the next by twice
 * the shift, and so on. SolveInstance reads the tree and the shift and rotates flat {A} trees
 * directly. It regroups {A;B} trees by their first index so that the count restarts within each
 * group, then writes the result. The rotated tree and the last input are kept in fields so that
 * the viewport preview methods can draw the first item of each branch after a solve.
 */
namespace SuperMesh
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Rhino;
    using Rhino.Display;
    using Rhino.DocObjects;
    using Rhino.Collections;
    using Rhino.Geometry;

    using Grasshopper;
    using Grasshopper.Kernel;
    using Grasshopper.Kernel.Types;
    using Grasshopper.Kernel.Data;

    using SuperMesh.Enumerations;
    using SuperMesh.Properties;

    public class AdditiveShiftRows : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the Cumulative Row Shift Component class.
        /// </summary>
        public AdditiveShiftRows()
          : base("Cumulative Row Shift", "Shift+",
            "Shifts the list of elements of each row of a 2-Dimensional DataTree, in a way that each row gets shifted cumulatively, in relation to its previous one.",
            "SuperMesh", "02-Modify")
        {
        }

        /// <summary>
        /// Result of the latest solve, rebuilt from scratch each time. It stays null until the
        /// first solve, which is why the preview methods test _data before reading it.
        /// </summary>
        public GH_Structure<IGH_Goo> shifted_data;
        /// <summary>
        /// Last input tree. It starts empty so that the preview checks see IsEmpty and skip drawing
        /// before any solve has filled shifted_data.
        /// </summary>
        public GH_Structure<IGH_Goo> _data = new GH_Structure<IGH_Goo>();


        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("SuperMesh Data", "D", "The SuperMesh data to shift.", GH_ParamAccess.tree);
            // The default of 2 applies when nothing is connected. SolveInstance negates the value
            // before using it.
            pManager.AddIntegerParameter("Shift By", "S", "How many positions to shift each row to the left (negative values), or the right (positive values)", GH_ParamAccess.item, 2);
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Shifted Data", "D", "The shifted SuperMesh data", GH_ParamAccess.tree);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Input Variables
            int _shift_by = 0;

            // Initialize new datastructure
            shifted_data = new GH_Structure<IGH_Goo>();

            // Gather Inputs
            DA.GetDataTree(0, out _data);
            DA.GetData(1, ref _shift_by);

            // Required because math is reversed
            _shift_by = -_shift_by;

            // data dimensions
            int dimensions = _data.Paths[_data.LongestPathIndex()].Indices.Length;

            // Only the first index of these two paths bounds the group loop in the two-level case,
            // so branches whose first index lies outside this range are not collected.
            int u_start = _data.Paths[_data.ShortestPathIndex()].Indices[0];
            int u_end = _data.Paths[_data.LongestPathIndex()].Indices[0];

            // 1-Dimensional, or GH_Structure
            if (dimensions == 1)
            {
                // Loop Branches
                for (int i = 0; i < _data.Branches.Count; i++)
                {
                    // Each output branch keeps its input path.
                    GH_Path newPath = new GH_Path(_data.Paths[i]);
                    // The rotation for this branch is its position times the shift, reduced by the
                    // branch length. C#'s % keeps the sign of the left side, so the result lies
                    // strictly between -Count and Count, and one wrap in either direction below is
                    // enough. Empty branches get 0, so the modulo never divides by zero. Example:
                    // an input of S = 2 is negated to -2, and the branch at i = 3 with 5 items
                    // gets (3 × -2) % 5 = -1.
                    int translator = _data.Branches[i].Count == 0 ? 0 : (i * _shift_by) % _data.Branches[i].Count;

                    for (int j = 0; j < _data.Branches[i].Count; j++)
                    {
                        // A positive value here comes from a negative S input. Each output slot j
                        // reads the item translator places earlier, wrapping past the start: with
                        // translator 2 and 4 items, slots 0..3 take items 2, 3, 0, 1.
                        if (_shift_by > 0)
                        {
                            int new_index = j - translator;
                            if (new_index < 0)
                                shifted_data.Append(_data.Branches[i][_data.Branches[i].Count - Math.Abs(new_index)], newPath);
                            else
                                shifted_data.Append(_data.Branches[i][new_index], newPath);
                        }
                        else if (_shift_by < 0)
                        {
                            // A negative value here comes from a positive S input. Slot j reads
                            // the item |translator| places later, wrapping past the end:
                            // translator -2 and 5 items give the order 2, 3, 4, 0, 1.
                            int new_index = j + Math.Abs(translator);
                            if (new_index >= _data.Branches[i].Count)
                                shifted_data.Append(_data.Branches[i][new_index - _data.Branches[i].Count], newPath);
                            else
                                shifted_data.Append(_data.Branches[i][new_index], newPath);
                        }
                        else
                        {
                            // A zero shift copies the branch unchanged.
                            shifted_data.Append(_data.Branches[i][j], newPath);
                        }
                    }
                }
            }

            // 2-Dimensional
            else if (dimensions == 2)
            {
                // Structure Data
                List<GH_Structure<IGH_Goo>> restructured_data = new List<GH_Structure<IGH_Goo>>();

                // Regroups the tree by first index. Each group holds the branches whose first
                // index is u, re-keyed by their second index alone, so the position i used below
                // counts only within that group.
                for (int u = u_start; u <= u_end; u++)
                {
                    GH_Structure<IGH_Goo> structure = new GH_Structure<IGH_Goo>();

                    for (int i = 0; i < _data.Branches.Count; i++)
                    {
                        if (_data.Paths[i].Indices[0] == u)
                        {
                            structure.AppendRange(_data.Branches[i], new GH_Path(_data.Paths[i].Indices[1]));
                        }
                    }

                    // A group is added even when no branch matched u, which keeps each list
                    // position equal to u - u_start.
                    restructured_data.Add(structure);
                }

                // Loop New Datastructures
                for (int u = 0; u < restructured_data.Count; u++)
                {
                    GH_Structure<IGH_Goo> rData = restructured_data[u];

                    // Loop Branches
                    for (int i = 0; i < rData.Branches.Count; i++)
                    {
                        // The output's first index is the group's position in the list, not the
                        // original first index. The two differ when u_start is not 0; for example,
                        // with u_start = 3 the input {3;0} comes out as {0;0}.
                        GH_Path newPath = new GH_Path(u, rData.Paths[i][0]);
                        // The rotation rule is the same as in the flat case, but i restarts at 0
                        // in every group, so the first branch of each group is never moved.
                        int translator = rData.Branches[i].Count == 0 ? 0 : (i * _shift_by) % rData.Branches[i].Count;

                        for (int j = 0; j < rData.Branches[i].Count; j++)
                        {
                            if (_shift_by > 0)
                            {
                                int new_index = j - translator;
                                if (new_index < 0)
                                    shifted_data.Append(rData.Branches[i][rData.Branches[i].Count - Math.Abs(new_index)], newPath);
                                else
                                    shifted_data.Append(rData.Branches[i][new_index], newPath);
                            }
                            else if (_shift_by < 0)
                            {
                                int new_index = j + Math.Abs(translator);
                                if (new_index >= rData.Branches[i].Count)
                                    shifted_data.Append(rData.Branches[i][new_index - rData.Branches[i].Count], newPath);
                                else
                                    shifted_data.Append(rData.Branches[i][new_index], newPath);
                            }
                            else
                            {
                                shifted_data.Append(rData.Branches[i][j], newPath);
                            }
                        }
                    }
                }
            }

            else if (dimensions > 2)
            {
                // This path still reaches SetDataTree below and outputs the empty tree created at
                // the start of the solve.
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Sorry, can't operate on DataTrees with more than two dimensions ({A} or {A;B}).");
            }

            // Output Data
            DA.SetDataTree(0, shifted_data);
        }

        /// <summary>
        /// Shades only the first item of each branch. The drawing method is chosen by the exact
        /// runtime type of the very first item, and the other branches are cast to that same type.
        /// </summary>
        public override void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            if (!this._data.IsEmpty)
            {
                if (shifted_data.Branches.Count > 0)
                {
                    if (shifted_data.Branches[0][0] != null)
                    {
                        if (shifted_data.Branches[0][0].GetType() == typeof(SFace))
                        {
                            // Base mesh drawing runs only in the SFace case, before the black
                            // overlay.
                            base.DrawViewportMeshes(args);
                            for (int i = 0; i < shifted_data.Branches.Count; i++)
                            {
                                SFace sf = shifted_data.Branches[i][0] as SFace;
                                // A black diffuse colour with transparency 0.7 keeps the overlay
                                // mostly see-through.
                                args.Display.DrawMeshShaded(sf.Geometry, new DisplayMaterial(System.Drawing.Color.Black, 0.7));
                            }
                        }
                        else if (shifted_data.Branches[0][0].GetType() == typeof(GH_Mesh))
                        {
                            for (int i = 0; i < shifted_data.Branches.Count; i++)
                            {
                                Rhino.Geometry.Mesh sf = (shifted_data.Branches[i][0] as GH_Mesh).Value;
                                args.Display.DrawMeshShaded(sf, new DisplayMaterial(System.Drawing.Color.Black, 0.7));
                            }
                        }
                    }
                }
            }
        }

        // When Preview is On
        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            // Unlike the mesh preview, base wires are drawn for any non-empty input, before the
            // type-specific overlay.
            if (!this._data.IsEmpty)
            {
                base.DrawViewportWires(args);

                if (shifted_data.Branches.Count > 0)
                {
                    if (shifted_data.Branches[0][0] != null)
                    {
                        // Edges and curves are drawn as black lines of thickness 5, taken from the
                        // first item of each branch.
                        if (shifted_data.Branches[0][0].GetType() == typeof(SEdge))
                        {

                            for (int i = 0; i < shifted_data.Branches.Count; i++)
                            {
                                SEdge se = shifted_data.Branches[i][0] as SEdge;
                                args.Display.DrawLine(se.Geometry, System.Drawing.Color.Black, 5);
                            }
                        }
                        else if (shifted_data.Branches[0][0].GetType() == typeof(GH_Curve))
                        {

                            for (int i = 0; i < shifted_data.Branches.Count; i++)
                            {
                                Rhino.Geometry.Curve se = (shifted_data.Branches[i][0] as GH_Curve).Value;
                                args.Display.DrawCurve(se, System.Drawing.Color.Black, 5);
                            }
                        }
                        else if (shifted_data.Branches[0][0].GetType() == typeof(SPoint))
                        {

                            for (int i = 0; i < shifted_data.Branches.Count; i++)
                            {
                                SPoint sp = shifted_data.Branches[i][0] as SPoint;

                                double screenPortScale;
                                args.Viewport.GetWorldToScreenScale(sp.Location, out screenPortScale);
                                // Point size follows zoom: (int)(scale^1.2) is divided by 7 with
                                // integer division, then clamped to 2..14. A scale of 20 gives 36
                                // / 7 = 5. A scale of 5 gives 6 / 7 = 0, which is raised to 2. A
                                // scale of 100 gives 251 / 7 = 35, which is capped at 14.
                                args.Display.DrawPoint(sp.Location, PointStyle.Simple, Math.Max(Math.Min((int)Math.Pow(screenPortScale, 1.2) / 7, 14), 2), System.Drawing.Color.Black);

                            }
                        }
                        else if (shifted_data.Branches[0][0].GetType() == typeof(GH_Point))
                        {

                            for (int i = 0; i < shifted_data.Branches.Count; i++)
                            {
                                // The point is wrapped in a Point only to reach the same
                                // Location-based sizing used in the SPoint case.
                                Rhino.Geometry.Point sp = new Rhino.Geometry.Point((shifted_data.Branches[i][0] as GH_Point).Value);

                                double screenPortScale;
                                args.Viewport.GetWorldToScreenScale(sp.Location, out screenPortScale);
                                args.Display.DrawPoint(sp.Location, PointStyle.Simple, Math.Max(Math.Min((int)Math.Pow(screenPortScale, 1.2) / 7, 14), 2), System.Drawing.Color.Black);

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.SMesh_RowShift;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid {get {return new Guid("{c1323185-7e61-4482-8fd5-910162ef0996}"); }}
    }
}

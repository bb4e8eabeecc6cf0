/*
 * Splits SuperPoints into their location, orientation plane and the neighbouring SuperPoints,
 * SuperEdges and SuperFaces stored on each point. SolveInstance walks the input list once and
 * appends one item per non-null point to each of 22 parallel output lists. A neighbour that does
 * not exist adds a null, so the lists stay in step. Each output is then written by its
 * registration index. Only the location output keeps a viewport preview.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;
using SuperMesh.DataTypes;
using Grasshopper.Kernel.Types;

namespace SuperMesh
{
    public class DeconstructVertex : GH_Component
    {
        public DeconstructVertex() : base("Deconstruct SuperPoint", "SPoint Xplode",
            "Deconstructs a SuperPoint to: \n a) Its Point Geometry. \n b) Its Orientation Plane, perpendicular to its Normal. \n c) Its Eight (8) neighboring SuperPoints. \n d) The Eight(8) SuperEdges that touch it. \n e) The Four(4) SuperFaces that surround it.",
            "SuperMesh", "05-Point Tools") { }

        /// <summary>
        /// Secondary exposure places the component in the second group of its subcategory panel.
        /// </summary>
        public override GH_Exposure Exposure { get { return GH_Exposure.secondary; } }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // List access hands SolveInstance a whole branch of SuperPoints at once, so one solve
            // fills every output list for that branch.
            pManager.AddParameter(new SPointParameter(), "SuperPoints", "SPoints", "The SuperPoint(s) to deconstruct.", GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Outputs are registered in the order that the SetDataList indices in SolveInstance
            // rely on (0 location, 1 plane, 2-9 points, 10-17 edges, 18-21 faces). Reordering or
            // inserting a port here means renumbering those calls.
            pManager.AddPointParameter("SPoint Location", "Pts", "The SPoint location in Euclidean space as Point Geometry.", GH_ParamAccess.list);
            pManager.AddPlaneParameter("SPoint Orientation", "Planes", "The Normal Plane of the SPoint as Plane Geometry.", GH_ParamAccess.list);
            pManager.AddParameter(new SPointParameter(), "SPoint U-", "Pt U-", "The previous SuperPoint in the U direction (Left).", GH_ParamAccess.list);
            pManager.AddParameter(new SPointParameter(), "SPoint U+", "Pt U+", "The next SuperPoint in the U direction (Right).", GH_ParamAccess.list);
            pManager.AddParameter(new SPointParameter(), "SPoint V-", "Pt V-", "The previous SuperPoint in the V direction (Bottom).", GH_ParamAccess.list);
            pManager.AddParameter(new SPointParameter(), "SPoint V+", "Pt V+", "The next SuperPoint in the V direction (Top).", GH_ParamAccess.list);
            pManager.AddParameter(new SPointParameter(), "SPoint U-V-", "Pt U-V-", "The previous SuperPoint in the U and V directions (Bottom Left).", GH_ParamAccess.list);
            pManager.AddParameter(new SPointParameter(), "SPoint U+V-", "Pt U+V-", "The next SuperPoint in the U direction and the previous in the V direction (Bottom Right).", GH_ParamAccess.list);
            pManager.AddParameter(new SPointParameter(), "SPoint U-V+", "Pt U-V+", "The previous SuperPoint in the U direction and the next in the V direction (Top Left).", GH_ParamAccess.list);
            pManager.AddParameter(new SPointParameter(), "SPoint U+V+", "Pt U+V+", "The next SuperPoint in the U and V directions (Top Right).", GH_ParamAccess.list);
            pManager.AddParameter(new SEdgeParameter(), "SEdge U+", "Edge U+", "The SuperEdge starting from this SuperPoint in the U direction (Right).", GH_ParamAccess.tree);
            pManager.AddParameter(new SEdgeParameter(), "SEdge U-", "Edge U-", "The SuperEdge leading to this SuperPoint in the U direction (Left).", GH_ParamAccess.tree);
            pManager.AddParameter(new SEdgeParameter(), "SEdge V+", "Edge V+ ", "The SuperEdge starting from this SuperPoint in the V direction (Top).", GH_ParamAccess.tree);
            pManager.AddParameter(new SEdgeParameter(), "SEdge V-", "Edge V-", "The SuperEdge leading this SuperPoint in the V direction (Bottom).", GH_ParamAccess.tree);
            pManager.AddParameter(new SEdgeParameter(), "Sedge U+V+", "Edge U+V+", "The next Diagonal SuperEdge in the U and V direction (Top Right).", GH_ParamAccess.tree);
            pManager.AddParameter(new SEdgeParameter(), "SEdge U+V-", "Edge U+V-", "The next Diagonal SuperEdge in the U direction and the previous in the V direction (Bottom Right).", GH_ParamAccess.tree);
            pManager.AddParameter(new SEdgeParameter(), "SEdge U-V-", "Edge U-V-", "The previous Diagonal SuperEdge in the U and V direction (Bottom Left).", GH_ParamAccess.tree);
            pManager.AddParameter(new SEdgeParameter(), "SEdge U-V+", "Edge U-V+", "The previous Diagonal SuperEdge in the U direction and the next in the V direction (Top Left).", GH_ParamAccess.tree);
            pManager.AddParameter(new SFaceParameter(), "SFace U+V+", "Face U+V+", "The next SuperFace in the U and V direction (Top Right).", GH_ParamAccess.tree);
            pManager.AddParameter(new SFaceParameter(), "SFace U+V-", "Face U+V-", "The next SuperFace in the U direction and the previous in the V direction (Bottom Right).", GH_ParamAccess.tree);
            pManager.AddParameter(new SFaceParameter(), "SFace U-V-", "Face U-V-", "The previous SuperFace in the U and V direction (Bottom Left).", GH_ParamAccess.tree);
            pManager.AddParameter(new SFaceParameter(), "SFace U-V+", "Face U-V+", "The previous SuperFace in the U direction and the next in the V direction (Top Left).", GH_ParamAccess.tree);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Each list feeds one output port. Every non-null input point appends exactly one
            // entry, possibly null, to each list, which keeps item k of every output about the
            // same point.
            List<SPoint> vIn = new List<SPoint>();
            List<GH_Plane> pOut = new List<GH_Plane>();
            List<GH_Point> ptOut = new List<GH_Point>();
            List<SPoint> vU0Out = new List<SPoint>();
            List<SPoint> vU1Out = new List<SPoint>();
            List<SPoint> vV0Out = new List<SPoint>();
            List<SPoint> vV1Out = new List<SPoint>();
            List<SPoint> vU0V0Out = new List<SPoint>();
            List<SPoint> vU1V0Out = new List<SPoint>();
            List<SPoint> vU0V1Out = new List<SPoint>();
            List<SPoint> vU1V1Out = new List<SPoint>();
            List<SEdge> eU1Out = new List<SEdge>();
            List<SEdge> eU0Out = new List<SEdge>();
            List<SEdge> eV1Out = new List<SEdge>();
            List<SEdge> eV0Out = new List<SEdge>();
            List<SEdge> eU0V0Out = new List<SEdge>();
            List<SEdge> eU1V0Out = new List<SEdge>();
            List<SEdge> eU1V1Out = new List<SEdge>();
            List<SEdge> eU0V1Out = new List<SEdge>();
            List<SFace> fU0V0Out = new List<SFace>();
            List<SFace> fU0V1Out = new List<SFace>();
            List<SFace> fU1V1Out = new List<SFace>();
            List<SFace> fU1V0Out = new List<SFace>();
            DA.GetDataList(0, vIn);
            foreach(SPoint v in vIn)
            {
                // A null input adds nothing to any list, so later items move up. For input [a,
                // null, b], every output holds two items and b's data sits at position 1, not 2.
                if(v != null)
                {
                    // Output Vertex
                    ptOut.Add(new GH_Point(v.Location));
                    // Output Plane
                    pOut.Add(new GH_Plane(new Plane(v.Location, v.UAxis, v.VAxis)));
                    // Output Neighboring Vertices
                    if (v.RIGHT != null) { vU1Out.Add(v.GetVertex(v.RIGHT)); } else { vU1Out.Add(null); }
                    // A null neighbour index means the point has nothing on that side, as on a
                    // grid border. The null placeholder keeps the position aligned; for example, a
                    // point on the left border yields null in the U- list at its own position.
                    if (v.LEFT != null) { vU0Out.Add(v.GetVertex(v.LEFT)); } else { vU0Out.Add(null); }
                    if (v.UP != null) { vV1Out.Add(v.GetVertex(v.UP)); } else { vV1Out.Add(null); }
                    if (v.DOWN != null) { vV0Out.Add(v.GetVertex(v.DOWN)); } else { vV0Out.Add(null); }
                    // Diagonal neighbours follow the same rule, so a corner point of the grid gets
                    // null in three of these four lists.
                    if (v.UPRIGHT != null) { vU1V1Out.Add(v.GetVertex(v.UPRIGHT)); } else { vU1V1Out.Add(null); }
                    if (v.DOWNRIGHT != null) { vU1V0Out.Add(v.GetVertex(v.DOWNRIGHT)); } else { vU1V0Out.Add(null); }
                    if (v.DOWNLEFT != null) { vU0V0Out.Add(v.GetVertex(v.DOWNLEFT)); } else { vU0V0Out.Add(null); }
                    if (v.UPLEFT != null) { vU0V1Out.Add(v.GetVertex(v.UPLEFT)); } else { vU0V1Out.Add(null); }
                    // Output Neighboring Edges
                    if (v.RIGHT_EDGE != null) { eU1Out.Add(v.GetEdge(v.RIGHT_EDGE, Enumerations.EdgeTypes.UEdge)); } else { eU1Out.Add(null); }
                    if (v.LEFT_EDGE != null) { eU0Out.Add(v.GetEdge(v.LEFT_EDGE, Enumerations.EdgeTypes.UEdge)); } else { eU0Out.Add(null); }
                    if (v.UP_EDGE != null) { eV1Out.Add(v.GetEdge(v.UP_EDGE, Enumerations.EdgeTypes.VEdge)); } else { eV1Out.Add(null); }
                    if (v.DOWN_EDGE != null) { eV0Out.Add(v.GetEdge(v.DOWN_EDGE, Enumerations.EdgeTypes.VEdge)); } else { eV0Out.Add(null); }
                    // The U0V0 and U1V1 diagonals are looked up as DiagonalA and the U0V1 and U1V0
                    // diagonals as DiagonalB. This matches SFace, where a TriangleA face splits
                    // along its U0V0–U1V1 diagonal and a TriangleB face along U1V0–U0V1.
                    if (v.U0V0_DIAGONAL != null) { eU0V0Out.Add(v.GetEdge(v.U0V0_DIAGONAL, Enumerations.EdgeTypes.DiagonalA)); } else { eU0V0Out.Add(null); }
                    if (v.U0V1_DIAGONAL != null) { eU0V1Out.Add(v.GetEdge(v.U0V1_DIAGONAL, Enumerations.EdgeTypes.DiagonalB)); } else { eU0V1Out.Add(null); }
                    if (v.U1V1_DIAGONAL != null) { eU1V1Out.Add(v.GetEdge(v.U1V1_DIAGONAL, Enumerations.EdgeTypes.DiagonalA)); } else { eU1V1Out.Add(null); }
                    if (v.U1V0_DIAGONAL != null) { eU1V0Out.Add(v.GetEdge(v.U1V0_DIAGONAL, Enumerations.EdgeTypes.DiagonalB)); } else { eU1V0Out.Add(null); }
                    // Ouput Neigboring Faces
                    if (v.NorthEastFace != null) { fU1V1Out.Add(v.GetFace(v.NorthEastFace)); } else { fU1V1Out.Add(null); }
                    // NorthEast, SouthEast, SouthWest and NorthWest map to U+V+, U+V-, U-V- and
                    // U-V+. SFace's constructor writes these slots on its corners, so this point
                    // is the U0V0 corner of its NorthEast face.
                    if (v.SouthEastFace != null) { fU1V0Out.Add(v.GetFace(v.SouthEastFace)); } else { fU1V0Out.Add(null); }
                    if (v.SouthWestFace != null) { fU0V0Out.Add(v.GetFace(v.SouthWestFace)); } else { fU0V0Out.Add(null); }
                    if (v.NorthWestFace != null) { fU0V1Out.Add(v.GetFace(v.NorthWestFace)); } else { fU0V1Out.Add(null); }

                }
            }
            // The loop starts at 1, so only output 0 (the point locations) keeps its preview. The
            // other outputs are hidden again on every solve, even if a user switched them back on.
            for (int i = 1; i < Params.Output.Count; i++)
            {
                IGH_PreviewObject outputParam = (IGH_PreviewObject)Params.Output[i];
                outputParam.Hidden = true;
            }
            // Indices must match the registration order in RegisterOutputParams. For example,
            // index 14 is "Sedge U+V+" and receives eU1V1Out.
            DA.SetDataList(0, ptOut);
            DA.SetDataList(1, pOut);
            DA.SetDataList(2, vU0Out);
            DA.SetDataList(3, vU1Out);
            DA.SetDataList(4, vV0Out);
            DA.SetDataList(5, vV1Out);
            DA.SetDataList(6, vU0V0Out);
            DA.SetDataList(7, vU1V0Out);
            DA.SetDataList(8, vU0V1Out);
            DA.SetDataList(9, vU1V1Out);
            DA.SetDataList(10, eU1Out);
            DA.SetDataList(11, eU0Out);
            DA.SetDataList(12, eV1Out);
            DA.SetDataList(13, eV0Out);
            // The diagonal outputs run U+V+, U+V-, U-V-, U-V+, which differs from the order in
            // which the lists are declared above.
            DA.SetDataList(14, eU1V1Out);
            DA.SetDataList(15, eU1V0Out);
            DA.SetDataList(16, eU0V0Out);
            DA.SetDataList(17, eU0V1Out);
            // Faces follow the same U+V+, U+V-, U-V-, U-V+ order as the diagonal edges.
            DA.SetDataList(18, fU1V1Out);
            DA.SetDataList(19, fU1V0Out);
            DA.SetDataList(20, fU0V0Out);
            DA.SetDataList(21, fU0V1Out);

        }

        protected override System.Drawing.Bitmap Icon { get { return Properties.Resources.SMesh_Vertex; } }
        /// <summary>
        /// Grasshopper identifies this component in saved definitions by this GUID, so changing it
        /// stops existing files from finding the component.
        /// </summary>
        public override Guid ComponentGuid { get { return new Guid("{91d91dcd-3a7a-4af9-b392-83e42a866c4b}"); } }
    }

}

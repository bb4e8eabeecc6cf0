/*
 * Models one cell of a structured SuperMesh grid as a Grasshopper data item. The constructor
 * derives the cell's corner, neighbour-face and edge indices from its [u, v] position and computes
 * its axes. It then records itself in its four corner SPoints and builds a quad or two-triangle
 * mesh through ConstructGeometry. Every lookup goes through the parent SMesh's two-dimensional
 * arrays. The GH_Goo members cast the face to a mesh, curve, surface or geometry group, and the
 * preview draws its boundary and diagonal edges with direction arrows.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using SuperMesh.Enumerations;
using Grasshopper.Kernel;
using Display = Rhino.Display;


namespace SuperMesh
{
    /// <summary>
    /// Implementing IGH_PreviewData lets Grasshopper call ClippingBox and the Draw methods to show
    /// the face in the viewport.
    /// </summary>
    public class SFace : GH_Goo<GH_Mesh>, IGetVertex, IGH_PreviewData
    {
        /// <summary>
        /// Parent grid. Every GetVertex, GetEdge and GetFace call indexes its arrays, so a face
        /// cannot resolve anything without it.
        /// </summary>
        public SMesh BelongsTo;
        public Mesh Geometry;
        public FaceTypes Type;
        /// <summary>
        /// Set only for TriangleA and TriangleB faces in ConstructGeometry; quads keep null.
        /// </summary>
        public SEdge Diagonal = null;
        public Vector3d UAxis;
        public Vector3d VAxis;
        public Vector3d WAxis;
        /// <summary>
        /// The face's [u, v] position among the parent's faces.
        /// </summary>
        public int[] StructuredIndex = new int[2];
        /// <summary>
        /// Corner positions in the parent's vertex grid, counter-clockwise from U0V0.
        /// </summary>
        public int[] U0V0;
        public int[] U1V0;
        public int[] U1V1;
        public int[] U0V1;
        /// <summary>
        /// Positions of the eight neighbouring faces. Each stays null when that neighbour would
        /// fall outside the face grid.
        /// </summary>
        public int[] U0_Face;
        public int[] U1_Face;
        public int[] V0_Face;
        public int[] V1_Face;
        public int[] U0V0_Face;
        public int[] U1V0_Face;
        public int[] U1V1_Face;
        public int[] U0V1_Face;
        /// <summary>
        /// Positions of the two U edges (bottom, top) and two V edges (left, right) that bound this
        /// face.
        /// </summary>
        public int[] U0;
        public int[] U1;
        public int[] V0;
        public int[] V1;
        public int UnstructuredIndex;
        public bool ShowText;

        public SFace() { }

        /// <summary>
        /// The parent's StructuredVertices must already hold this face's corners. For triangulated
        /// types, DiagonalsA or DiagonalsB must hold its diagonal, because ConstructGeometry reads
        /// them at the end of this constructor.
        /// </summary>
        public SFace(SMesh parent, int[] index, FaceTypes _Type)
        {
            // The array is kept by reference and is also given to the four corner vertices below,
            // so all five share one array.
            this.StructuredIndex = index;
            this.BelongsTo = parent;
            this.Type = _Type;
            this.UnstructuredIndex = BelongsTo.StructuredToPlain(new int[] { StructuredIndex[0], StructuredIndex[1] }, BelongsTo.UCount_Faces);

            // Neighboring Faces by Vertex Inidices
            this.U0V0 = new int[] { StructuredIndex[0], StructuredIndex[1] };
            // Corners offset the face index by one in U and/or V; for face [2,3] they are [2,3],
            // [3,3], [3,4] and [2,4].
            this.U1V0 = new int[] { StructuredIndex[0] + 1, StructuredIndex[1] };
            this.U1V1 = new int[] { StructuredIndex[0] + 1, StructuredIndex[1] + 1 };
            this.U0V1 = new int[] { StructuredIndex[0], StructuredIndex[1] + 1 };
            // Neigboring Faces by Face Indices
            if (this.StructuredIndex[0] > 0) { this.U0_Face = new int[] { StructuredIndex[0] - 1, StructuredIndex[1] }; }
            if (this.StructuredIndex[0] < (this.BelongsTo.UCount_Faces - 1)) { this.U1_Face = new int[] { StructuredIndex[0] + 1, StructuredIndex[1] }; }
            if (this.StructuredIndex[1] > 0) { this.V0_Face = new int[] { StructuredIndex[0], StructuredIndex[1] - 1 }; }
            if (this.StructuredIndex[1] < (this.BelongsTo.VCount_Faces - 1)) { this.V1_Face = new int[] { StructuredIndex[0], StructuredIndex[1] + 1 }; }
            if ((this.StructuredIndex[0] > 0) && (this.StructuredIndex[1] > 0)) { this.U0V0_Face = new int[] { StructuredIndex[0] - 1, StructuredIndex[1] - 1 }; }
            if ((this.StructuredIndex[0] > 0) && (this.StructuredIndex[1] < (this.BelongsTo.VCount_Faces - 1))) { this.U0V1_Face = new int[] { StructuredIndex[0] - 1, StructuredIndex[1] + 1 }; }
            if ((this.StructuredIndex[0] < (this.BelongsTo.UCount_Faces - 1)) && (this.StructuredIndex[1] < (this.BelongsTo.VCount_Faces - 1))) { this.U1V1_Face = new int[] { StructuredIndex[0] + 1, StructuredIndex[1] + 1 }; }
            if ((this.StructuredIndex[0] < (this.BelongsTo.UCount_Faces - 1)) && (this.StructuredIndex[1] > 0)) { this.U1V0_Face = new int[] { StructuredIndex[0] + 1, StructuredIndex[1] - 1 }; }
            // Neighboring Edges
            this.U0 = new int[] { StructuredIndex[0], StructuredIndex[1] };
            // The top U edge shares the face's u but sits one row up at v+1. The right V edge, V1,
            // sits at u+1 in the same row.
            this.U1 = new int[] { StructuredIndex[0], StructuredIndex[1] + 1 };
            this.V0 = new int[] { StructuredIndex[0], StructuredIndex[1] };
            this.V1 = new int[] { StructuredIndex[0] + 1, StructuredIndex[1] };
            // Axes
            UAxis = new Vector3d(this.GetVertex(U1V0).Location - this.GetVertex(U0V0).Location);
            VAxis = new Vector3d(this.GetVertex(U0V1).Location - this.GetVertex(U0V0).Location);
            WAxis = Rhino.Geometry.Vector3d.CrossProduct(UAxis, VAxis);
            // Draw the Geometry
            this.GetVertex(U0V0).NorthEastFace = index;
            this.GetVertex(U1V0).NorthWestFace = index;
            this.GetVertex(U1V1).SouthWestFace = index;
            this.GetVertex(U0V1).SouthEastFace = index;
            // Runs last because it reads the corner locations and, for triangles, the parent's
            // diagonal arrays.
            this.ConstructGeometry();
        }

        /// <summary>
        /// Rebuilds Geometry from the current corner locations, replacing any earlier mesh.
        /// </summary>
        public void ConstructGeometry() // Constructor Function for BaseMesh
        {
            this.Geometry = new Mesh();
            // Mesh vertices 0-3 are the corners U0V0, U1V0, U1V1 and U0V1, in that order.
            this.Geometry.Vertices.AddVertices(new Point3d[] { this.GetVertex(U0V0).Location, this.GetVertex(U1V0).Location, this.GetVertex(U1V1).Location, this.GetVertex(U0V1).Location });
            if (Type == FaceTypes.Quad) {
                this.Geometry.Faces.AddFace(0, 1, 2, 3);
                
            }
            else if (Type == FaceTypes.TriangleA) {
                // TriangleA splits along vertices 0-2, the U0V0–U1V1 diagonal.
                this.Geometry.Faces.AddFace(0, 2, 3);
                this.Geometry.Faces.AddFace(0, 1, 2);
                this.Diagonal = BelongsTo.DiagonalsA[StructuredIndex[0], StructuredIndex[1]];
            }
            else if (Type == FaceTypes.TriangleB) {
                // TriangleB splits along vertices 1-3, the U1V0–U0V1 diagonal.
                this.Geometry.Faces.AddFace(0, 1, 3);
                this.Geometry.Faces.AddFace(1, 2, 3);
                this.Diagonal = BelongsTo.DiagonalsB[StructuredIndex[0], StructuredIndex[1]];
            }
            // If Type matched none of the branches, the mesh has four vertices but no faces, and
            // Diagonal stays null.
            this.Geometry.Normals.ComputeNormals();
        }

        // Set of Functions to Assist
        public SPoint GetVertex(int[] _index)
        {
            // Direct array lookup; an index outside the parent's vertex grid throws
            // IndexOutOfRangeException.
            SPoint _vertex = BelongsTo.StructuredVertices[_index[0], _index[1]];
            return _vertex;
        }

        public SEdge GetEdge(int[] _index, EdgeTypes direction)
        {
            // The edge type picks which of the parent's four edge arrays to index, since each
            // array uses its own [u, v] positions.
            if (direction == EdgeTypes.UEdge) { 
            SEdge _UEdge = BelongsTo.UEdges[_index[0], _index[1]];
                return _UEdge;
            }
            if (direction == EdgeTypes.VEdge)
            {
                SEdge _VEdge = BelongsTo.VEdges[_index[0], _index[1]];
                return _VEdge;
            }
            if (direction == EdgeTypes.DiagonalA)
            {
                SEdge _DiagonalA = BelongsTo.DiagonalsA[_index[0], _index[1]];
                return _DiagonalA;
            }
            if (direction == EdgeTypes.DiagonalB)
            {
                SEdge _DiagonalB = BelongsTo.DiagonalsB[_index[0], _index[1]];
                return _DiagonalB;
            }
            // Reached only when direction matches none of the four types.
            return null;
        }
        public SFace GetFace(int[] _index)
        {
            // Same lookup rule as GetVertex, against the face grid.
            SFace _face = BelongsTo.StructuredFaces[_index[0], _index[1]];
            return _face;
        }
        // GH Goo Methods
        // Validity Checker Method
        public override bool IsValid { get { return true; } }
        // Type Casting Methods
        public override Boolean CastTo<Q>(ref Q target)
        {
            // Checks run in order and the first match wins. Because IsAssignableFrom(Mesh) holds
            // for Q = object or GeometryBase as well as Mesh, those targets receive the raw Mesh.
            if (typeof(Q).IsAssignableFrom(typeof(Mesh)))
            {
                // Hands out the Geometry instance itself, so edits to the result change this
                // face's mesh.
                object tempTarget = Geometry;
                target = (Q)tempTarget;
                return true;
            }
            if (typeof(Q).IsAssignableFrom(typeof(GH_Mesh)))
            {
                object tempTarget = new GH_Mesh(Geometry);
                target = (Q)tempTarget;
                return true;
            }
            if (typeof(Q).IsAssignableFrom(typeof(GH_Curve)))
            {
                object tempTarget = null;
                // Five points, with U0V0 repeated at the end, close the polyline around the four
                // corners.
                List<Point3d> pts = new List<Point3d>();
                pts.Add(this.GetVertex(U0V0).Location);
                pts.Add(this.GetVertex(U1V0).Location);
                pts.Add(this.GetVertex(U1V1).Location);
                pts.Add(this.GetVertex(U0V1).Location);
                pts.Add(this.GetVertex(U0V0).Location);
                var _polyline = new Polyline(pts);
                tempTarget = new GH_Curve(_polyline.ToNurbsCurve());
                target = (Q)tempTarget;
                return true;
            }
            if (typeof(Q).IsAssignableFrom(typeof(GH_Surface)))
            {
                // Builds one four-corner surface whatever the face type, ignoring any
                // triangulation.
                object tempTarget = new GH_Surface(NurbsSurface.CreateFromCorners(this.GetVertex(U0V0).Location, this.GetVertex(U1V0).Location, this.GetVertex(U1V1).Location, this.GetVertex(U0V1).Location));
                target = (Q)tempTarget;
                return true;
            }
            if (typeof(Q).IsAssignableFrom(typeof(GH_GeometryGroup)))
            {
                object tempTarget = null;
                GH_GeometryGroup _group = new GH_GeometryGroup();
                // For GH_GeometryGroup, the surfaces follow the same split as ConstructGeometry.
                // If Type matches no branch, the group is returned empty.
                if (Type == FaceTypes.Quad) {
                    GH_Surface _plane = new GH_Surface(NurbsSurface.CreateFromCorners(this.GetVertex(U0V0).Location, this.GetVertex(U1V0).Location, this.GetVertex(U1V1).Location, this.GetVertex(U0V1).Location));
                    // Wraps the already-built GH_Surface in a second GH_Surface before adding it
                    // to the group.
                    _group.Objects.Add(new GH_Surface(_plane));
                }
                else if (Type == FaceTypes.TriangleA) {
                    NurbsSurface _plane1 = NurbsSurface.CreateFromCorners(this.GetVertex(U0V0).Location, this.GetVertex(U1V1).Location, this.GetVertex(U0V1).Location);
                    NurbsSurface _plane2 = NurbsSurface.CreateFromCorners(this.GetVertex(U0V0).Location, this.GetVertex(U1V0).Location, this.GetVertex(U1V1).Location);
                    _group.Objects.Add(new GH_Surface(_plane1));
                    _group.Objects.Add(new GH_Surface(_plane2));
                }
                else if (Type == FaceTypes.TriangleB) {
                    NurbsSurface _plane1 = NurbsSurface.CreateFromCorners(this.GetVertex(U0V0).Location, this.GetVertex(U1V0).Location, this.GetVertex(U0V1).Location);
                    NurbsSurface _plane2 = NurbsSurface.CreateFromCorners(this.GetVertex(U1V0).Location, this.GetVertex(U1V1).Location, this.GetVertex(U0V1).Location);
                    _group.Objects.Add(new GH_Surface(_plane1));
                    _group.Objects.Add(new GH_Surface(_plane2));
                }
                tempTarget = _group;
                target = (Q)tempTarget;
                return true;

            }
            // Any other target type reports that the cast failed.
            return false;
        }
        // Name Definition
        public override string TypeName { get { return "SFace"; } }
        public override string TypeDescription
        {
            get
            {
                // Every non-Quad type is described as triangulated.
                if (Type == FaceTypes.Quad)
                {
                    return "A Quadrilateral SuperFace object (SFace) containing information about the SuperMesh it belongs to, as well as its neighboring SPoints, SEdges & SFaces.";
                }
                else
                {
                    return "A Triangulated SuperFace object (SFace) containing information about the SuperMesh it belongs to, as well as its neighboring SPoints, SEdges & SFaces.";
                }
            }
        }
        // toString Definition
        public override string ToString()
        {
            if (Type == FaceTypes.Quad)
            {
                // For face [2,3] this gives "Quad SuperFace # 2,3".
                return "Quad SuperFace # " + this.StructuredIndex[0].ToString() + "," + this.StructuredIndex[1].ToString();
            }
            else
            {
                return "Triangulated SuperFace # " + this.StructuredIndex[0].ToString() + "," + this.StructuredIndex[1].ToString();
            }
        }
        // Duplication Definition
        public override IGH_Goo Duplicate()
        {
            // Returns this same object, so any change made through a "duplicate" is seen by the
            // original and every other holder.
            return this;
        }
        // IGH_Preview_Data Object Implementation Methods
        // Clipping Box Definitions
        public BoundingBox ClippingBox
        {
            get
            {
                // The accurate (true) bounding box of the mesh built by ConstructGeometry.
                return Geometry.GetBoundingBox(true);
            }
        }
        // Preview Definitions
        public void DrawViewportWires(GH_PreviewWireArgs args)
        {
            // Draws the four boundary edges, U edges in dark red and V edges in dark green. Each
            // has an arrow showing its direction.
            SEdge eu0 = GetEdge(U0, EdgeTypes.UEdge);
            SEdge eu1 = GetEdge(U1, EdgeTypes.UEdge);
            SEdge ev0 = GetEdge(V0, EdgeTypes.VEdge);
            SEdge ev1 = GetEdge(V1, EdgeTypes.VEdge);
            args.Pipeline.DrawLine(eu0.Geometry, System.Drawing.Color.DarkRed, 2);
            args.Pipeline.DrawArrow(eu0.Geometry, System.Drawing.Color.DarkRed, 12, 1);
            args.Pipeline.DrawLine(eu1.Geometry, System.Drawing.Color.DarkRed, 2);
            args.Pipeline.DrawArrow(eu1.Geometry, System.Drawing.Color.DarkRed, 12, 1);
            args.Pipeline.DrawLine(ev0.Geometry, System.Drawing.Color.DarkGreen, 2);
            args.Pipeline.DrawArrow(ev0.Geometry, System.Drawing.Color.DarkGreen, 12, 1);
            args.Pipeline.DrawLine(ev1.Geometry, System.Drawing.Color.DarkGreen, 2);
            args.Pipeline.DrawArrow(ev1.Geometry, System.Drawing.Color.DarkGreen, 12, 1);
            // The diagonal is looked up again from the parent arrays rather than from the Diagonal
            // field, and drawn dotted in its family's colour.
            if (Type == FaceTypes.TriangleA) {
                SEdge diag = BelongsTo.DiagonalsA[StructuredIndex[0], StructuredIndex[1]];
                args.Pipeline.DrawDottedLine(diag.Geometry, System.Drawing.Color.DarkRed);
                // The arrowhead sits at the diagonal's Point2 and points along Point1 → Point2.
                args.Pipeline.DrawArrowHead(diag.GetVertex(diag.Point2).Location, Vector3d.Subtract((Vector3d)diag.GetVertex(diag.Point2).Location, (Vector3d)diag.GetVertex(diag.Point1).Location), System.Drawing.Color.DarkRed, 12, 1);
            }
            else if (Type == FaceTypes.TriangleB) {
                SEdge diag = BelongsTo.DiagonalsB[StructuredIndex[0], StructuredIndex[1]];
                args.Pipeline.DrawDottedLine(diag.Geometry, System.Drawing.Color.DarkGreen);
                args.Pipeline.DrawArrowHead(diag.GetVertex(diag.Point2).Location, Vector3d.Subtract((Vector3d)diag.GetVertex(diag.Point2).Location, (Vector3d)diag.GetVertex(diag.Point1).Location), System.Drawing.Color.DarkGreen, 12, 1);
            }
        }
        /// <summary>
        /// Left empty, so the face draws no shaded mesh preview, only the wires.
        /// </summary>
        public void DrawViewportMeshes(GH_PreviewMeshArgs args)
        {
        }

    }
}

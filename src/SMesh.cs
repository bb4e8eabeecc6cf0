/*
 * Holds a structured quad mesh as matrices of SPoints, SEdges and SFaces indexed by [u, v],
 * alongside a Rhino Mesh and a flat point list. Builders fill StructuredVertices through
 * AddVertex, then StructureSuperMesh creates the U and V edges, faces, split faces and diagonals
 * once all vertices exist, and marks the mesh valid. After vertices move, UpdateGeometry pushes
 * their locations into the Rhino mesh, the flat list and each element's geometry. Copying and
 * deserialization rebuild the whole structure from point data and reuse an existing Mesh instead
 * of regenerating it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Geometry;
using Grasshopper.Kernel;
using System.Drawing;
using Grasshopper.Kernel.Types;

namespace SuperMesh
{
  public class SMesh : GH_Goo<GH_Mesh>, IGH_PreviewData
  {
    /// <summary>
    /// Set to a new random value on construction, on copying and on each UpdateGeometry, so a
    /// changed value signals changed geometry.
    /// </summary>
    public int ID; // Cache ID
    /// <summary>
    /// Indexed u-major (u * VCount_Vertices + v), unlike the Rhino mesh vertices, which are
    /// v-major; Read and UpdateGeometry both rely on this order.
    /// </summary>
    public List<Point3d> UnstructuredVertices; // Vertices in List Form

    public Vector3d[,] StructuredNormals; // Normals as Matrix
    public SPoint[,] StructuredVertices; // Vertices as Matrix

    /// <summary>
    /// A UEdge joins [u,v] to [u+1,v], so there are UCount_Faces by VCount_Vertices of them; VEdges
    /// use the transposed shape.
    /// </summary>
    public SEdge[,] UEdges; // Up/Down Edges as Matrix
    public SEdge[,] VEdges; // Right/Left Edges as Matrix
    public SEdge[,] DiagonalsA; // Diagonals U0,V0 > U1,V1 
    public SEdge[,] DiagonalsB; // Diagonals U1,V0 > U0,V1
    public SFace[,] StructuredFaces; // SFaces as Matrix

    /// <summary>
    /// One triangle face per quad for each of the two diagonal splits.
    /// </summary>
    public SFace[,] SplitFacesA; // SFaces as Matrix
    public SFace[,] SplitFacesB; // SFaces as Matrix

    public int UCount_Vertices; // Number of "U" Vertices in Rows
    public int UCount_Faces; // Number of "U" Faces in Rows
    public int VCount_Vertices; // Number of "V" Vertices in Columns
    public int VCount_Faces; // Number of "V" Faces in Columns

    public Mesh Geometry; // Underlying Mesh Geometry
    /// <summary>
    /// Set only by UpdateGeometry.
    /// </summary>
    public bool IsLarge; // Mark Large Meshes
    public bool Valid = false; // Function to Validate that the SuperMesh has Been Allocated & Validated

    public Random random = new Random(); // Random Number Generator for ID #

    public SMesh()
    {
      // Default Constructor
    }

    /// <summary>
    /// Copies the counts, the mesh and the normals but leaves every element matrix and the point
    /// list empty; SafeClone fills them afterwards.
    /// </summary>
    public SMesh(SMesh source)
    {
      ID = random.Next(111111, 999999);
      Geometry = source.Geometry.DuplicateMesh();

      UCount_Vertices = source.UCount_Vertices;
      UCount_Faces = source.UCount_Faces;
      VCount_Vertices = source.VCount_Vertices;
      VCount_Faces = source.VCount_Faces;

      UnstructuredVertices = new List<Point3d>();
      // Vector3d is a struct, so the cloned array holds independent values.
      StructuredNormals = (Vector3d[,])source.StructuredNormals.Clone();
      StructuredVertices = new SPoint[UCount_Vertices, VCount_Vertices];
      UEdges = new SEdge[UCount_Faces, VCount_Vertices];
      VEdges = new SEdge[UCount_Vertices, VCount_Faces];
      DiagonalsA = new SEdge[UCount_Faces, VCount_Faces];
      DiagonalsB = new SEdge[UCount_Faces, VCount_Faces];
      StructuredFaces = new SFace[UCount_Faces, VCount_Faces];

      SplitFacesA = new SFace[UCount_Faces, VCount_Faces];
      SplitFacesB = new SFace[UCount_Faces, VCount_Faces];
    }


    /// <summary>
    /// Takes face counts, so 4 by 3 faces gives 5 by 4 vertices, UEdges [4,4], VEdges [5,3], and 4
    /// by 3 faces and diagonals.
    /// </summary>
    public SMesh(int _U, int _V)
    {
      ID = random.Next(111111, 999999);

      Geometry = new Mesh();

      UCount_Vertices = _U + 1;
      UCount_Faces = _U;
      VCount_Vertices = _V + 1;
      VCount_Faces = _V;

      UnstructuredVertices = new List<Point3d>();
      StructuredVertices = new SPoint[UCount_Vertices, VCount_Vertices];
      StructuredNormals = new Vector3d[UCount_Vertices, VCount_Vertices];
      UEdges = new SEdge[UCount_Faces, VCount_Vertices];
      VEdges = new SEdge[UCount_Vertices, VCount_Faces];
      DiagonalsA = new SEdge[UCount_Faces, VCount_Faces];
      DiagonalsB = new SEdge[UCount_Faces, VCount_Faces];
      StructuredFaces = new SFace[UCount_Faces, VCount_Faces];

      SplitFacesA = new SFace[UCount_Faces, VCount_Faces];
      SplitFacesB = new SFace[UCount_Faces, VCount_Faces];
    }

    //---[Get Methods]

    // Get Vertex Location
    public Point3d GetVertex(int X, int Y)
    {
      return this.StructuredVertices[X, Y].Location;
    }

    // Get UEdge Line Geometry
    public Line GetUEdge(int X, int Y)
    {
      return this.UEdges[X, Y].Geometry;
    }

    // Get VEdge Line Geometry
    public Line GetVEdge(int X, int Y)
    {
      return this.VEdges[X, Y].Geometry;
    }

    //---[Converters]

    // Plain to Structured
    public int[] PlainToStructured(int plain, int ucount)
    {
      // With ucount 3, plain 7 becomes [1,2], and StructuredToPlain maps [1,2] back to 2 * 3 + 1 =
      // 7; this v-major order matches the order in which StructureSuperMesh adds vertices to the
      // Rhino mesh.
      int[] pt = new int[] { plain % ucount, plain / ucount };
      return pt;
    }

    // Structured to Plain
    public int StructuredToPlain(int[] structured, int ucount)
    {
      int pt = structured[1] * ucount + structured[0];
      return pt;
    }


    //---[SuperMesh Methods]

    // Add SMesh Vertex
    public void AddVertex(Point3d pt, int U, int V)
    {
      // Appending keeps the flat list in call order, so callers must add vertices in u-major order
      // for the index used by Read and UpdateGeometry to line up.
      this.UnstructuredVertices.Add(pt);
      SPoint SuperPoint = new SPoint(this, new int[] { U, V }, pt);
      this.StructuredVertices[U, V] = SuperPoint;
    }

    // Add SMesh Vertex With No UnStructured Point3d Addition
    public void AddVertex_Alt(Point3d pt, int U, int V)
    {
      // Used by Read, where the flat list has already been restored and must not grow.
      SPoint SuperPoint = new SPoint(this, new int[] { U, V }, pt);
      this.StructuredVertices[U, V] = SuperPoint;
    }

    // Structure SperMesh Vertices and Make Connections Accordingly
    public void StructureSuperMesh(int mode)
    {
      // Mode 0 - Generate Mesh Geometry

      // Add Unstructured Vertices to Mesh
      for (int i = 0; i < VCount_Vertices; i++)
      {
        // Looping v outer and u inner adds mesh vertices in the v-major order that
        // StructuredToPlain assumes. The edge constructors look up both endpoint SPoints, so every
        // vertex must be present before this runs.
        for (int j = 0; j < UCount_Vertices; j++)
        {
          // Mode 0 builds the Rhino mesh from scratch; any other mode assumes Geometry already
          // holds matching vertices and faces, as after copying or reading.
          if (mode == 0)
          {
            this.Geometry.Vertices.Add(StructuredVertices[j, i].Location);
          }

          // Make UEdges and VEdges
          if (j < UCount_Faces)
          {
            SEdge UEdge = new SEdge(this, new int[] { j, i }, Enumerations.EdgeTypes.UEdge);
            UEdges[j, i] = UEdge;
          }
          if (i < VCount_Faces)
          {
            SEdge VEdge = new SEdge(this, new int[] { j, i }, Enumerations.EdgeTypes.VEdge);
            VEdges[j, i] = VEdge;
          }
        }
      }

      // Now Make SFaces & Diagonal SEdges
      for (int j = 0; j < VCount_Vertices; j++)
      {
        for (int i = 0; i < UCount_Vertices; i++)
        {

          // Only positions below both face counts start a quad, so the last row and column of
          // vertices add no faces or diagonals.
          if (i < UCount_Faces && j < VCount_Faces)
          {
            // Full Quadrangular Faces
            SFace QuadFace = new SFace(this, new int[] { i, j }, Enumerations.FaceTypes.Quad);
            StructuredFaces[i, j] = QuadFace;

            // Split Diagonalized Faces A
            SFace FaceSplitA = new SFace(this, new int[] { i, j }, Enumerations.FaceTypes.TriangleA);
            SplitFacesA[i, j] = FaceSplitA;

            // Diagonals Split Faces A
            SEdge DiagonalA = new SEdge(this, new int[] { i, j }, Enumerations.EdgeTypes.DiagonalA);
            DiagonalsA[i, j] = DiagonalA;


            // Split Diagonalized Faces B
            SFace FaceSplitB = new SFace(this, new int[] { i, j }, Enumerations.FaceTypes.TriangleB);
            SplitFacesB[i, j] = FaceSplitB;

            // Diagonals Split Faces B
            SEdge DiagonalB = new SEdge(this, new int[] { i, j }, Enumerations.EdgeTypes.DiagonalB);
            DiagonalsB[i, j] = DiagonalB;

            // Add Splitted Faces to Mesh If Full Mesh Mode
            if (mode == 0)
            {
              int I00 = this.StructuredToPlain(new int[] { i, j }, UCount_Vertices);
              int I10 = this.StructuredToPlain(new int[] { i + 1, j }, UCount_Vertices);
              int I11 = this.StructuredToPlain(new int[] { i + 1, j + 1 }, UCount_Vertices);
              int I01 = this.StructuredToPlain(new int[] { i, j + 1 }, UCount_Vertices);

              // Corners go [u,v], [u+1,v], [u+1,v+1], [u,v+1]; with UCount_Vertices 5, the quad at
              // [0,0] uses vertices 0, 1, 6 and 5.
              this.Geometry.Faces.AddFace(I00, I10, I11, I01);
            }

          }
        }
      }

      // Compute Mesh Normals
      if (mode == 0)
      {
        this.Geometry.Normals.ComputeNormals();
      }

      // Compute SPoint Normals
      for (int i = 0; i < UCount_Vertices; i++)
      {
        for (int j = 0; j < VCount_Vertices; j++)
        {
          // Runs only after every face exists, because SPoint.ComputeNormal averages the axes of
          // the faces recorded on each point.
          StructuredVertices[i, j].ComputeNormal();
        }
      }

      // Validate SuperMesh
      this.Valid = true;
    }

    // Update Vertex Locations Inside SuperMesh Mesh Geometry
    public void UpdateMeshGeometry()
    {
      for (int i = 0; i < VCount_Vertices; i++)
      {
        for (int j = 0; j < UCount_Vertices; j++)
        {
          Point3d Pt = this.StructuredVertices[j, i].Location;
          // Writes only the Rhino mesh vertices, narrowed to float; edges, faces and the flat list
          // keep their old values.
          this.Geometry.Vertices[this.StructuredToPlain(new int[] { j, i }, UCount_Vertices)] = new Point3f((float)Pt.X, (float)Pt.Y, (float)Pt.Z);
        }
      }
    }

    // Update Vertex & Geometry Locations Inside of Everything (SuperMesh Vertices, Mesh Geometry, SEdges Geometry, etc.) 
    public void UpdateGeometry()
    {
      // Renew Cache ID
      this.ID = random.Next(111111, 999999);

      // Check for Large
      if (this.UCount_Vertices > 40 || this.VCount_Vertices > 40)
      {
        // Flags grids with more than 40 vertices in either direction: 41 by 3 is large, 40 by 40
        // is not.
        this.IsLarge = true;
      }

      else this.IsLarge = false;

      // Move Vertices their respective places
      for (int i = 0; i < VCount_Vertices; i++)
      {
        for (int j = 0; j < UCount_Vertices; j++)
        {
          {
            // Mesh Geometry
            Point3d Pt = StructuredVertices[j, i].Location;
            // The mesh index is v-major (v * UCount_Vertices + u) and the flat list index is
            // u-major (u * VCount_Vertices + v); both address the same vertex here.
            this.Geometry.Vertices[StructuredToPlain(new int[] { j, i }, UCount_Vertices)] = new Point3f((float)Pt.X, (float)Pt.Y, (float)Pt.Z);
            this.UnstructuredVertices[j * VCount_Vertices + i] = Pt;

            // UEdges and VEdges
            if (j < UCount_Faces)
            {
              // Each element rebuilds from current vertex locations; mesh and SPoint normals are
              // not recomputed.
              UEdges[j, i].ConstructGeometry();
            }

            if (i < VCount_Faces)
            {
              VEdges[j, i].ConstructGeometry();
            }

            // SFaces & Split SFaces & Diagonals
            if (j < UCount_Faces && i < VCount_Faces)
            {
              StructuredFaces[j, i].ConstructGeometry();

              SplitFacesA[j, i].ConstructGeometry();
              SplitFacesB[j, i].ConstructGeometry();

              DiagonalsA[j, i].ConstructGeometry();
              DiagonalsB[j, i].ConstructGeometry();
            }

          }
        }
      }
    }




    //---[Parameters etc]

    public override bool IsValid
    {
      // False until StructureSuperMesh has completed on this instance.
      get { return this.Valid; }
    }

    public override bool CastTo<Q>(ref Q target)
    {
      if (typeof(Q).IsAssignableFrom(typeof(GH_Mesh)))
      {
        object ptr = new GH_Mesh(this.Geometry);
        target = (Q)ptr;
        return true;
      }
      else
        return false;
    }

    public override string TypeName
    {
      get { return "SMesh"; }
    }

    public override string TypeDescription
    {
      get { return "A SuperMesh (SMesh) Representation of a NURBS Surface, containing Elements (SPoints, Sedges, SFaces) organized in a 2-Dimensional matrix of rows and columns. "; }
    }

    public override string ToString()
    {
      return (("--Valid SuperMesh-- "
      + "\n Number of Vertices: " + this.UnstructuredVertices.Count.ToString() + "\nNumber of Faces: " + this.Geometry.Faces.Count.ToString())
      + ("\nFace Rows: " + this.VCount_Faces.ToString() + "\n Face Columns: " + this.UCount_Faces.ToString()))
      + ("\nPoint Rows: " + this.VCount_Vertices.ToString() + "\nPoint Columns: " + this.UCount_Vertices.ToString());
    }

    public override IGH_Goo Duplicate()
    {
      // Returns a fully rebuilt copy from SafeClone rather than this instance.
      return this.SafeClone();
    }

    public override bool Write(GH_IO.Serialization.GH_IWriter writer)
    {
      writer.SetInt32("ID", this.ID);
      // The stored mesh keeps its vertices and faces, so Read can reuse it without regenerating
      // them; the points are stored one by one under a single key with their flat-list index.
      writer.SetByteArray("Geometry", Grasshopper.Kernel.GH_Convert.CommonObjectToByteArray(this.Geometry.DuplicateMesh()));

      writer.SetInt32("U_Vert", this.UCount_Vertices);
      writer.SetInt32("U_Face", this.UCount_Faces);
      writer.SetInt32("V_Vert", this.VCount_Vertices);
      writer.SetInt32("V_Face", this.VCount_Faces);

      writer.SetInt32("VertCount", this.UnstructuredVertices.Count);

      for (int i = 0; i < this.UnstructuredVertices.Count; i++)
      {
        writer.SetPoint3D("RawPts", i, new GH_IO.Types.GH_Point3D(this.UnstructuredVertices[i].X, this.UnstructuredVertices[i].Y, this.UnstructuredVertices[i].Z));
      }

      return base.Write(writer);
    }

    public override bool Read(GH_IO.Serialization.GH_IReader reader)
    {
      int id = 0;
      reader.TryGetInt32("ID", ref id);

      // A missing integer entry keeps its default of zero, which sizes the matching matrices as
      // empty.
      byte[] geometry = reader.GetByteArray("Geometry");
      Mesh m = Grasshopper.Kernel.GH_Convert.ByteArrayToCommonObject<Mesh>(geometry);

      int U_v = 0;
      reader.TryGetInt32("U_Vert", ref U_v);

      int U_f = 0;
      reader.TryGetInt32("U_Face", ref U_f);

      int V_v = 0;
      reader.TryGetInt32("V_Vert", ref V_v);

      int V_f = 0;
      reader.TryGetInt32("V_Face", ref V_f);

      int listCount = 0;
      reader.TryGetInt32("VertCount", ref listCount);

      List<Point3d> Recollect = new List<Point3d>();

      for (int i = 0; i < listCount; i++)
      {
        GH_IO.Types.GH_Point3D point = new GH_IO.Types.GH_Point3D();
        reader.TryGetPoint3D("RawPts", i, ref point);
        Point3d rawPoint = new Point3d(point.x, point.y, point.z);
        Recollect.Add(rawPoint);
      }

      this.ID = id;
      this.Geometry = m;
      this.UCount_Vertices = U_v;
      this.UCount_Faces = U_f;
      this.VCount_Vertices = V_v;
      this.VCount_Faces = V_f;
      this.UnstructuredVertices = Recollect;
      this.StructuredNormals = new Vector3d[U_v, V_v];

      this.StructuredVertices = new SPoint[U_v, V_v];
      this.UEdges = new SEdge[U_f, V_v];
      this.VEdges = new SEdge[U_v, V_f];
      this.DiagonalsA = new SEdge[U_f, V_f];
      this.DiagonalsB = new SEdge[U_f, V_f];
      this.StructuredFaces = new SFace[U_f, V_f];

      this.SplitFacesA = new SFace[U_f, V_f];
      this.SplitFacesB = new SFace[U_f, V_f];

      // Re-Add 
      for (int i = 0; i < this.UnstructuredVertices.Count; i++)
      {
        // Inverts the u-major flat index: with V_v 4, entry 9 becomes [2,1].
        int[] tri = new int[] { i / V_v, i % V_v };
        this.AddVertex_Alt(this.UnstructuredVertices[i], tri[0], tri[1]);
      }

      // Mode 1 rebuilds the elements on the deserialized mesh instead of adding its vertices and
      // faces again.
      this.StructureSuperMesh(1);

      return base.Read(reader);
    }

    public SMesh SafeClone()
    {
      SMesh SafeCopy = new SMesh(this);

      // The bounds are inclusive of the face counts, so the loops cover every vertex with u outer,
      // giving the copy's flat list the same u-major order.
      for (int i = 0; i <= SafeCopy.UCount_Faces; i++)
      {
        for (int j = 0; j <= SafeCopy.VCount_Faces; j++)
        {
          Point3d Pt = this.GetVertex(i, j);
          SafeCopy.AddVertex(Pt, i, j);
        }
      }

      // Structure the SuperMesh
      SafeCopy.StructureSuperMesh(1);

      return SafeCopy;
    }

    public BoundingBox ClippingBox
    {
      get
      {
        if (this == null) return BoundingBox.Empty;
        else if (this.Geometry == null) return BoundingBox.Empty;
        else return this.Geometry.GetBoundingBox(true);
      }
    }

    public void DrawViewportMeshes(GH_PreviewMeshArgs args)
    {
      if (this != null)
      {
        // Draws the mesh shaded in white with a transparency of 0.8.
        args.Pipeline.DrawMeshShaded(this.Geometry, new Rhino.Display.DisplayMaterial(Color.White, 0.8));
      }
    }

    public void DrawViewportWires(GH_PreviewWireArgs args)
    {
      // Start w/ "U" Lines
      if (this != null)
      {
        // Uses the same colours and arrow size as SEdge's own preview; diagonals are not drawn
        // here.
        foreach (SEdge i in UEdges)
        {
          args.Pipeline.DrawLine(i.Geometry, Color.DarkRed, 2);
          args.Pipeline.DrawArrow(i.Geometry, Color.DarkRed, 12, 1);
        }
      }

      // Draw V Lines
      foreach (SEdge i in VEdges)
      {
        args.Pipeline.DrawLine(i.Geometry, Color.DarkGreen, 2);
        args.Pipeline.DrawArrow(i.Geometry, Color.DarkGreen, 12, 1);
      }
    }

  }
}

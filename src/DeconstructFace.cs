/*
 * Grasshopper component that splits each SuperFace in its input list into its mesh, its four
 * corner SPoints, its four side and two diagonal SEdges, and the up to eight SFaces around it.
 * SolveInstance fills nineteen parallel lists in one pass, so item n of every output describes the
 * same face. Corner points, edges and neighbours are obtained through the face's own GetVertex,
 * GetEdge and GetFace methods from references the face stores. Absent neighbours become null
 * entries to keep the lists aligned, and every output except the meshes has preview turned off.
 */
using System;
using System.Collections.Generic;

using Grasshopper.Kernel;
using Rhino.Geometry;

namespace SuperMesh
{
  public class DeconstructFace : GH_Component
  {
    public List<Grasshopper.Kernel.Types.GH_Line> X = new List<Grasshopper.Kernel.Types.GH_Line>();

    /// <summary>
    /// Files the component under the SuperMesh tab in the 07-Face Tools group; items a) to e) of
    /// the description match the output blocks registered below.
    /// </summary>
    public DeconstructFace()
      : base("Deconstruct SuperFace", "SFace Xplode",
          @"Deconstructs each SuperFace to:
 a) Its Mesh Geometry. 
 b) The Four (4) SuperPoints at its corners. 
 c) The Four (4) outer SuperEdges that connect its SuperPoints. 
 d) The Two (2) diagonal SuperEdges that connect its SuperPoints 
 e) The Eight (8) SuperFaces that surround it.", 
          "SuperMesh", "07-Face Tools")
    {
    }

    public override GH_Exposure Exposure
    {
      get
      {
        return GH_Exposure.primary;
      }
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddParameter(new DataTypes.SFaceParameter(), "SuperFaces", "SFaces", "The SuperFace(s) to deconstruct.", GH_ParamAccess.list);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      // Registration order fixes the indices 0 to 18 used by the SetDataList calls: 0 is the mesh,
      // 1 to 4 the corners, 5 to 10 the edges and 11 to 18 the neighbour faces.
      pManager.AddMeshParameter("Mesh Faces", "Faces", "Each SFace as Mesh Geometry.", GH_ParamAccess.list);

      // Corners run U-V-, U+V-, U+V+, U-V+, that is bottom left, bottom right, top right, top
      // left, and the lists in SolveInstance are filled in that order.
      pManager.AddParameter(new DataTypes.SPointParameter(), "SPoint U-V-", "Pt U-V-", "The SPoint located on the Min U & Min V corner (Bottom Left).", GH_ParamAccess.list);
      pManager.AddParameter(new DataTypes.SPointParameter(), "SPoint U+V-", "Pt U+V-", "The SPoint located on the Max U & Min V corner (Bottom Right).", GH_ParamAccess.list);
      pManager.AddParameter(new DataTypes.SPointParameter(), "SPoint U+V1", "Pt U+V+", "The SPoint located on the Max U & Max V corner (Top Right).", GH_ParamAccess.list);
      pManager.AddParameter(new DataTypes.SPointParameter(), "SPoint U-V+", "Pt U-V+", "The SPoint located on the Min U & Max V corner (Top Left).", GH_ParamAccess.list);

      // Four side edges come first, then the two diagonals; diagonal A joins U-V- to U+V+ and
      // diagonal B joins U+V- to U-V+.
      pManager.AddParameter(new DataTypes.SEdgeParameter(), "SEdge U-", "Edge U-", "The U Edge with the smaller V index (Bottom).", GH_ParamAccess.list);
      pManager.AddParameter(new DataTypes.SEdgeParameter(), "SEdge U+", "Edge U+", "The U Edge with the larger V index (Top).", GH_ParamAccess.list);
      pManager.AddParameter(new DataTypes.SEdgeParameter(), "SEdge V-", "Edge V-", "The V Edge with the smaller U index (Left).", GH_ParamAccess.list);
      pManager.AddParameter(new DataTypes.SEdgeParameter(), "SEdge V+", "Edge V+", "The V Edge with the larger U index (Right).", GH_ParamAccess.list);
      pManager.AddParameter(new DataTypes.SEdgeParameter(), "SEdge Diagonal A", "Edge DA", "The diagonal SEdge connecting SPoint U-V- with SPoint U+V+.", GH_ParamAccess.list);
      pManager.AddParameter(new DataTypes.SEdgeParameter(), "SEdge Doagonal B", "Edge DB", "The diagonal SEdge connecting SPoint U+V- with SPoint U-V+.", GH_ParamAccess.list);

      // Indices 11 to 14 are the neighbours across a side, 15 to 18 the neighbours touching only
      // at a corner, in the same corner order as the points.
      pManager.AddParameter(new DataTypes.SFaceParameter(), "SFace U-", "Face U-", "The SFace before this one in U direction (Left).", GH_ParamAccess.list);
      pManager.AddParameter(new DataTypes.SFaceParameter(), "SFace U+", "Face U+", "The SFace after this one in U direction (Right).", GH_ParamAccess.list);
      pManager.AddParameter(new DataTypes.SFaceParameter(), "SFace V-", "Face V-", "The SFace before this one in V direction (Bottom).", GH_ParamAccess.list);
      pManager.AddParameter(new DataTypes.SFaceParameter(), "SFace V+", "Face V+", "The SFace after this one in V direction (Top).", GH_ParamAccess.list);
      pManager.AddParameter(new DataTypes.SFaceParameter(), "SFace U-V-", "Face U-V-", "The corner SFace sharing SPoint U-V- with this SFace (Bottom Left).", GH_ParamAccess.list);
      pManager.AddParameter(new DataTypes.SFaceParameter(), "SFace U+V-", "Face U+V-", "The corner SFace sharing SPoint U+V- with this SFace (Bottom Right).", GH_ParamAccess.list);
      pManager.AddParameter(new DataTypes.SFaceParameter(), "SFace U+V+", "Face U+V+", "The corner SFace sharing SPoint U1V+ with this SFace (Top Right).", GH_ParamAccess.list);
      pManager.AddParameter(new DataTypes.SFaceParameter(), "SFace U-V+", "Face U-V+", "The corner SFace sharing SPoint U-V+ with this SFace (Top Left).", GH_ParamAccess.list);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // Faces is the input; each list after it is an output and gets one entry per non-null input
      // face, in input order.
      List<SFace> Faces = new List<SFace>();
      List<Grasshopper.Kernel.Types.GH_Mesh> FaceMeshes = new List<Grasshopper.Kernel.Types.GH_Mesh>();

      List<SPoint> Pts_U_Negative_V_Negative = new List<SPoint>();
      List<SPoint> Pts_U_Positive_V_Negative = new List<SPoint>();
      List<SPoint> Pts_U_Positive_V_Positive = new List<SPoint>();
      List<SPoint> Pts_U_Negative_V_Positive = new List<SPoint>();

      List<SEdge> Edges_U_Negative = new List<SEdge>();
      List<SEdge> Edges_U_Positive = new List<SEdge>();
      List<SEdge> Edges_V_Negative = new List<SEdge>();
      List<SEdge> Edges_V_Positive = new List<SEdge>();
      List<SEdge> Edges_Diagonal_A = new List<SEdge>();
      List<SEdge> Edges_Diagonal_B = new List<SEdge>();

      List<SFace> Faces_U_Negative = new List<SFace>();
      List<SFace> Faces_U_Positive = new List<SFace>();
      List<SFace> Faces_V_Negative = new List<SFace>();
      List<SFace> Faces_V_Positive = new List<SFace>();
      List<SFace> Faces_U_Negative_V_Negative = new List<SFace>();
      List<SFace> Faces_U_Positive_V_Negative = new List<SFace>();
      List<SFace> Faces_U_Positive_V_Positive = new List<SFace>();
      List<SFace> Faces_U_Negative_V_Positive = new List<SFace>();


      DA.GetDataList(0, Faces);

      foreach (SFace Face in Faces)
      {
        // A null input face adds nothing to any list, so an input of [f0, null, f1] yields two
        // items on each of the nineteen outputs.
        if (Face != null)
        {
          FaceMeshes.Add(new Grasshopper.Kernel.Types.GH_Mesh(Face.Geometry));
          // U0V0, U1V0, U1V1 and U0V1 are corner references resolved by GetVertex; per the output
          // descriptions, 0 is the minimum and 1 the maximum index on each axis.
          Pts_U_Negative_V_Negative.Add(Face.GetVertex(Face.U0V0));
          Pts_U_Positive_V_Negative.Add(Face.GetVertex(Face.U1V0));
          Pts_U_Positive_V_Positive.Add(Face.GetVertex(Face.U1V1));
          Pts_U_Negative_V_Positive.Add(Face.GetVertex(Face.U0V1));

          // GetEdge takes a reference plus an edge type that selects which edge set is searched; U
          // edges are looked up with U0 and U1, V edges with V0 and V1.
          Edges_U_Negative.Add(Face.GetEdge(Face.U0, Enumerations.EdgeTypes.UEdge));
          Edges_U_Positive.Add(Face.GetEdge(Face.U1, Enumerations.EdgeTypes.UEdge));
          Edges_V_Negative.Add(Face.GetEdge(Face.V0, Enumerations.EdgeTypes.VEdge));
          Edges_V_Positive.Add(Face.GetEdge(Face.V1, Enumerations.EdgeTypes.VEdge));
          // Both diagonals are fetched with the same U0 reference, so only the DiagonalA or
          // DiagonalB type decides which diagonal comes back.
          Edges_Diagonal_A.Add(Face.GetEdge(Face.U0, Enumerations.EdgeTypes.DiagonalA));
          Edges_Diagonal_B.Add(Face.GetEdge(Face.U0, Enumerations.EdgeTypes.DiagonalB));
          
          // A null neighbour reference means no face on that side; null is added rather than
          // skipped so the eight neighbour lists stay aligned with the mesh list.
          if (Face.U0_Face != null)
          {
            Faces_U_Negative.Add(Face.GetFace(Face.U0_Face));
          }
          else { Faces_U_Negative.Add(null); }

          if (Face.U1_Face != null)
          {
            Faces_U_Positive.Add(Face.GetFace(Face.U1_Face));
          }
          else { Faces_U_Positive.Add(null); }

          if (Face.V0_Face != null)
          {
            Faces_V_Negative.Add(Face.GetFace(Face.V0_Face));
          }
          else { Faces_V_Negative.Add(null); }

          if (Face.V1_Face != null)
          {
            Faces_V_Positive.Add(Face.GetFace(Face.V1_Face));
          }
          else { Faces_V_Positive.Add(null); }

          // Corner neighbours follow the same rule: each is resolved through GetFace when present
          // and recorded as null when not.
          if (Face.U0V0_Face != null)
          {
            Faces_U_Negative_V_Negative.Add(Face.GetFace(Face.U0V0_Face));
          }
          else { Faces_U_Negative_V_Negative.Add(null); }

          if (Face.U1V0_Face != null)
          {
            Faces_U_Positive_V_Negative.Add(Face.GetFace(Face.U1V0_Face));
          }
          else { Faces_U_Positive_V_Negative.Add(null); }

          if (Face.U1V1_Face != null)
          {
            Faces_U_Positive_V_Positive.Add(Face.GetFace(Face.U1V1_Face));
          }
          else { Faces_U_Positive_V_Positive.Add(null); }

          if (Face.U0V1_Face != null)
          {
            Faces_U_Negative_V_Positive.Add(Face.GetFace(Face.U0V1_Face));
          }
          else { Faces_U_Negative_V_Positive.Add(null); }
        }
      }

      // Hides preview on outputs 1 to 18 so only the face meshes are drawn; the cast needs every
      // output parameter, including the SPoint, SEdge and SFace ones, to implement
      // IGH_PreviewObject.
      for (int i = 1; i < Params.Output.Count; i++)
      {
        IGH_PreviewObject outputParam = (IGH_PreviewObject)Params.Output[i];
        outputParam.Hidden = true;
      }

      DA.SetDataList(0, FaceMeshes);
      DA.SetDataList(1, Pts_U_Negative_V_Negative);
      DA.SetDataList(2, Pts_U_Positive_V_Negative);
      DA.SetDataList(3, Pts_U_Positive_V_Positive);
      DA.SetDataList(4, Pts_U_Negative_V_Positive);
      DA.SetDataList(5, Edges_U_Negative);
      DA.SetDataList(6, Edges_U_Positive);
      DA.SetDataList(7, Edges_V_Negative);
      DA.SetDataList(8, Edges_V_Positive);
      DA.SetDataList(9, Edges_Diagonal_A);
      DA.SetDataList(10, Edges_Diagonal_B);
      DA.SetDataList(11, Faces_U_Negative);
      DA.SetDataList(12, Faces_U_Positive);
      DA.SetDataList(13, Faces_V_Negative);
      DA.SetDataList(14, Faces_V_Positive);
      DA.SetDataList(15, Faces_U_Negative_V_Negative);
      DA.SetDataList(16, Faces_U_Positive_V_Negative);
      DA.SetDataList(17, Faces_U_Positive_V_Positive);
      DA.SetDataList(18, Faces_U_Negative_V_Positive);
    }

    protected override System.Drawing.Bitmap Icon
    {
      get
      {
        return Properties.Resources.SMesh_Face;
      }
    }

    /// <summary>
    /// Grasshopper matches saved definitions to the component by this Guid, so it must stay
    /// unchanged.
    /// </summary>
    public override Guid ComponentGuid
    {
      get { return new Guid("{fe07bbaa-53d0-4575-9951-eb1b27127d4d}"); }
    }
  }
}

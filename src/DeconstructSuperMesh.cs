/*
 * Grasshopper component that lays out every SuperMesh in its input as data trees of SPoints, U and
 * V SEdges, both diagonal sets, quad SFaces and both triangulated SFace sets. SolveInstance walks
 * each mesh's vertex grid with i along U and j along V, appending each element to the branch for
 * its V index, so a branch lists that index's elements in U order. With several meshes the mesh
 * position is prepended to the path. Elements lying between vertices are appended only while i or
 * j is below the mesh's face counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Grasshopper.Kernel.Data;

namespace SuperMesh
{
  public class DeconstructSuperMesh : GH_Component
  {
    public DeconstructSuperMesh()
      : base("Deconstruct SuperMesh", "SMesh Xplode",
          @"Deconstructs a SuperMesh to 2-Dimensional, matrix-like (rows/columns) DataTrees of its SuperMesh ELements: 
 -SuperPoints 
 -U direction SuperEdges 
 -V direction SuperEdges 
 -Diagonal SuperEdges 
 -Quadrilateral SuperFaces 
 -Triangulated SuperFaces.",
          "SuperMesh", "01-Basic")
    {
    }

    /// <summary>
    /// Secondary exposure places the component in the second section of the 01-Basic group.
    /// </summary>
    public override GH_Exposure Exposure
    {
      get
      {
        return GH_Exposure.secondary;
      }
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      // The input parameter is cast back from Params.Input so its own preview can be switched off,
      // leaving drawing to the outputs.
      pManager.AddParameter(new DataTypes.SMeshParameter(), "SuperMesh", "SMesh", "The Super Mesh to deconstruct.", GH_ParamAccess.list);

      DataTypes.SMeshParameter SMesh_Param = (DataTypes.SMeshParameter)Params.Input[0];
      SMesh_Param.Hidden = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(new DataTypes.SPointParameter(), "SPoints", "SPoints", "The SuperMesh vertices.", GH_ParamAccess.tree);
      pManager.AddParameter(new DataTypes.SEdgeParameter(), "SEdges U", "SEdges U", "SuperMesh Edges parallel to U direction.", GH_ParamAccess.tree);
      pManager.AddParameter(new DataTypes.SEdgeParameter(), "SEdges V", "SEdges V", "SuperMesh Edges parallel to V direction.", GH_ParamAccess.tree);
      pManager.AddParameter(new DataTypes.SEdgeParameter(), "Diagonal SEdges A", "Diagonals A", "SuperMesh Diagonal Edges A", GH_ParamAccess.tree);
      pManager.AddParameter(new DataTypes.SEdgeParameter(), "Diagonal SEdges B", "Diagonals B", "SuperMesh Diagonal Edges B", GH_ParamAccess.tree);
      pManager.AddParameter(new DataTypes.SFaceParameter(), "SFaces", "SFaces", "SuperMesh Quad Faces", GH_ParamAccess.tree);
      pManager.AddParameter(new DataTypes.SFaceParameter(), "Triangulated SFaces A", "Triangles A", "SuperMesh Triangulated Faces A", GH_ParamAccess.tree);
      pManager.AddParameter(new DataTypes.SFaceParameter(), "Triangulated SFaces B", "Triangles B", "SuperMesh Triangulated Faces B", GH_ParamAccess.tree);

      // Every output except the quad SFaces starts with preview off.
      IGH_PreviewObject SPointOut = (IGH_PreviewObject)Params.Output[0];
      SPointOut.Hidden = true;
      IGH_PreviewObject SEdgeUOut = (IGH_PreviewObject)Params.Output[1];
      SEdgeUOut.Hidden = true;
      IGH_PreviewObject SEdgeVOut = (IGH_PreviewObject)Params.Output[2];
      SEdgeVOut.Hidden = true;
      IGH_PreviewObject DiagAOut = (IGH_PreviewObject)Params.Output[3];
      DiagAOut.Hidden = true;
      IGH_PreviewObject DiagBOut = (IGH_PreviewObject)Params.Output[4];
      DiagBOut.Hidden = true;
      DataTypes.SFaceParameter SFaceOut = (DataTypes.SFaceParameter)Params.Output[5];
      // The SFaces output copies the component's Hidden state at registration instead of being
      // forced hidden.
      SFaceOut.Hidden = Hidden;
      IGH_PreviewObject SFaceTriAOut = (IGH_PreviewObject)Params.Output[6];
      SFaceTriAOut.Hidden = true;
      IGH_PreviewObject SFaceTriBOut = (IGH_PreviewObject)Params.Output[7];
      SFaceTriBOut.Hidden = true;
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      List<SMesh> SMeshes = new List<SMesh>();

      // The eight trees share the same paths, so branch {j} of each holds the elements of that V
      // index.
      GH_Structure<SPoint> Vertices = new GH_Structure<SPoint>();
      GH_Structure<SEdge> EdgesU = new GH_Structure<SEdge>();
      GH_Structure<SEdge> EdgesV = new GH_Structure<SEdge>();
      GH_Structure<SEdge> DiagonalsA = new GH_Structure<SEdge>();
      GH_Structure<SEdge> DiagonalsB = new GH_Structure<SEdge>();
      GH_Structure<SFace> QuadFaces = new GH_Structure<SFace>();
      GH_Structure<SFace> SplitFacesA = new GH_Structure<SFace>();
      GH_Structure<SFace> SplitFacesB = new GH_Structure<SFace>();

      DA.GetDataList(0, SMeshes);
      

      // An empty input leaves all eight trees empty.
      foreach (SMesh SMesh in SMeshes)
      {
        for (int i = 0; i < SMesh.UCount_Vertices; i++)
        {
          for (int j = 0; j < SMesh.VCount_Vertices; j++)
          {
            GH_Path MyPath = new GH_Path();

            // One mesh gives path {j}; several give {mesh index, j}. For two meshes, vertex [3, 1]
            // of the second lands in branch {1, 1}.
            if (SMeshes.Count == 1)
            {
              MyPath = new GH_Path(j);
            }
            else if (SMeshes.Count > 1)
            {
              MyPath = new GH_Path(new int[2] { SMeshes.IndexOf(SMesh), j });
            }

            Vertices.Append(SMesh.StructuredVertices[i, j], MyPath);
            
            // U edges are added only for i below UCount_Faces; with 4 by 3 vertices and 3 by 2
            // faces, each of branches {0} to {2} gets 3 U edges.
            if (i < SMesh.UCount_Faces)
            {
              EdgesU.Append(SMesh.UEdges[i, j], MyPath);
            }

            // V edges are bounded on j instead, so in that example only branches {0} and {1}
            // receive V edges, 4 each.
            if (j < SMesh.VCount_Faces)
            {
              EdgesV.Append(SMesh.VEdges[i, j], MyPath);
            }


            // Quads, triangulated faces and diagonals need both bounds, giving 3 items in each of
            // branches {0} and {1} in the same example.
            if (i < SMesh.UCount_Faces && j < SMesh.VCount_Faces)
            {
              QuadFaces.Append(SMesh.StructuredFaces[i, j], MyPath);
              SplitFacesA.Append(SMesh.SplitFacesA[i, j], MyPath);
              SplitFacesB.Append(SMesh.SplitFacesB[i, j], MyPath);
              DiagonalsA.Append(SMesh.DiagonalsA[i, j], MyPath);
              DiagonalsB.Append(SMesh.DiagonalsB[i, j], MyPath);
            }
          }
        }
      }

      DA.SetDataTree(0, Vertices);
      DA.SetDataTree(1, EdgesU);
      DA.SetDataTree(2, EdgesV);
      DA.SetDataTree(3, DiagonalsA);
      DA.SetDataTree(4, DiagonalsB);
      DA.SetDataTree(5, QuadFaces);
      DA.SetDataTree(6, SplitFacesA);
      DA.SetDataTree(7, SplitFacesB);
    }

    protected override Bitmap Icon
    {
      get
      {
        return Properties.Resources.SMesh_Deconstruct;
      }
    }

    public override Guid ComponentGuid
    {
      get { return new Guid("{c7dad798-0041-4e4d-a740-5a453bc24872}"); }
    }
  }
}

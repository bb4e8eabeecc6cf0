/*
 * Grasshopper component that splits each SuperEdge in its input list into its line, its two end
 * SPoints, its four neighbouring SEdges and its two adjoining SFaces. SolveInstance fills nine
 * parallel lists in one pass, so item n of every output refers to the same edge. Neighbouring
 * edges are stored on an edge as index pairs, so each lookup first picks the edge grid of the
 * owning SuperMesh that matches the edge's direction. Missing neighbours become null entries, and
 * preview is off for every output except the lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Grasshopper.Kernel;
using Rhino.Geometry;

namespace SuperMesh
{
  public class DeconstructEdge : GH_Component
  {
    /// <summary>
    /// Arguments are name, nickname, description, category and subcategory; the last two file the
    /// component under the SuperMesh tab in the 06-Edge Tools group.
    /// </summary>
    public DeconstructEdge()
      : base("Deconstruct SuperEdge", "SEdge Xplode",
          @"Deconstructs each SuperEdge to: 
 a) Its Line Geometry. 
 b) The Two (2) SuperPoints it connects. 
 c) Its Four (4) neighboring SuperEdges, both offset and co-linear. 
 d) The Two (2) SuperFaces that share this SEdge.",
          "SuperMesh", "06-Edge Tools")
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
      // List access means SolveInstance runs once for the whole input list rather than once per
      // edge.
      pManager.AddParameter(new DataTypes.SEdgeParameter(), "SuperEdge", "SEdges", "The SuperEdge(s) to deconstruct.", GH_ParamAccess.list);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      // Registration order fixes output indices 0 to 8, which the SetDataList calls at the end of
      // SolveInstance rely on; reordering here needs the same change there.
      pManager.AddLineParameter("Edges", "L", "This SuperEdge as Line Geometry.", GH_ParamAccess.list);
      pManager.AddParameter(new DataTypes.SPointParameter(), "Start SPoint", "Pt A", "The starting SPoint of this SuperEdge.", GH_ParamAccess.list);
      pManager.AddParameter(new DataTypes.SPointParameter(), "End SPoint", "Pt B", "The ending SPoint of this SuperEdge.", GH_ParamAccess.list);
      pManager.AddParameter(new DataTypes.SEdgeParameter(), "Previous SEdge", "Edge -", "The previous SuperEdge, co-linear with this SuperEdge.", GH_ParamAccess.list);
      pManager.AddParameter(new DataTypes.SEdgeParameter(), "Next SEdge", "Edge +", "The next SuperEdge, co-linear with this SuperEdge.", GH_ParamAccess.list);
      pManager.AddParameter(new DataTypes.SEdgeParameter(), "Previous Offset SEdge", "Offset Edge -", "The previous SuperEdge, parallel and offset from this SuperEdge.", GH_ParamAccess.list);
      pManager.AddParameter(new DataTypes.SEdgeParameter(), "Next Offset SEdge", "Offset Edge +", "The next SuperEdge, parallel and offset from this SuperEdge.", GH_ParamAccess.list);
      pManager.AddParameter(new DataTypes.SFaceParameter(), "Previous SFace", "Face -", "The previous SuperFace touching this SuperEdge.", GH_ParamAccess.list);
      pManager.AddParameter(new DataTypes.SFaceParameter(), "Next SFace", "Face +", "The next SuperFace touching this SuperEdge.", GH_ParamAccess.list);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      List<SEdge> Edges = new List<SEdge>();
      List<Grasshopper.Kernel.Types.GH_Line> Lines = new List<Grasshopper.Kernel.Types.GH_Line>();
      List<SPoint> Pts_Start = new List<SPoint>();
      List<SPoint> Pts_End = new List<SPoint>();
      List<SEdge> Edges_PreviousEdge = new List<SEdge>();
      List<SEdge> Edges_NextEdge = new List<SEdge>();
      List<SEdge> Edges_PreviousSideEdge = new List<SEdge>();
      List<SEdge> Edges_NextSideEdge = new List<SEdge>();
      List<SFace> Faces_Previous = new List<SFace>();
      List<SFace> Faces_Next = new List<SFace>();

      // Holds the edge grid used for neighbour lookups and is reassigned from each edge's
      // Direction before that edge's lookups.
      SEdge[,] RelatedEdges = null;

      DA.GetDataList(0, Edges);

      foreach (SEdge Edge in Edges)
      {
        // Null inputs add nothing to any output, so positions follow the non-null edges only: an
        // input of [e0, null, e1] gives two items per output.
        if (Edge != null)
        {
          Lines.Add(new Grasshopper.Kernel.Types.GH_Line(Edge.Geometry));
          // GetVertex turns the stored Point1 and Point2 references into the SPoint values sent to
          // outputs 1 and 2.
          Pts_Start.Add(Edge.GetVertex(Edge.Point1));
          Pts_End.Add(Edge.GetVertex(Edge.Point2));

          // The four neighbour references hold grid indices, not edges, so the grid matching this
          // edge's own direction in BelongsTo is chosen first.
          if (Edge.Direction == Enumerations.EdgeTypes.UEdge)
          {
            RelatedEdges = Edge.BelongsTo.UEdges;
          }
          else if (Edge.Direction == Enumerations.EdgeTypes.VEdge)
          {
            RelatedEdges = Edge.BelongsTo.VEdges;
          }
          else if (Edge.Direction == Enumerations.EdgeTypes.DiagonalA)
          {
            RelatedEdges = Edge.BelongsTo.DiagonalsA;
          }
          else if (Edge.Direction == Enumerations.EdgeTypes.DiagonalB)
          {
            RelatedEdges = Edge.BelongsTo.DiagonalsB;
          }

          // A null reference means no neighbour on that side; a null is added rather than skipped
          // so all nine lists keep the same length.
          if (Edge.PreviousEdge != null)
          {
            // Element 0 is the first index and element 1 the second, so a PreviousEdge of {2, 5}
            // on a U edge yields BelongsTo.UEdges[2, 5].
            Edges_PreviousEdge.Add(RelatedEdges[Edge.PreviousEdge[0], Edge.PreviousEdge[1]]);
          }
          else { Edges_PreviousEdge.Add(null); }

          if (Edge.NextEdge != null)
          {
            Edges_NextEdge.Add(RelatedEdges[Edge.NextEdge[0], Edge.NextEdge[1]]);
          }
          else { Edges_NextEdge.Add(null); }

          if (Edge.PreviousSideEdge != null)
          {
            Edges_PreviousSideEdge.Add(RelatedEdges[Edge.PreviousSideEdge[0], Edge.PreviousSideEdge[1]]);
          }
          else { Edges_PreviousSideEdge.Add(null); }

          if (Edge.NextSideEdge != null)
          {
            Edges_NextSideEdge.Add(RelatedEdges[Edge.NextSideEdge[0], Edge.NextSideEdge[1]]);
          }
          else { Edges_NextSideEdge.Add(null); }

          // Faces are resolved through GetFace rather than a direction-specific grid, with the
          // same null placeholder when absent.
          if (Edge.PreviousFace != null)
          {
            Faces_Previous.Add(Edge.GetFace(Edge.PreviousFace));
          }
          else { Faces_Previous.Add(null); }

          if (Edge.NextFace != null)
          {
            Faces_Next.Add(Edge.GetFace(Edge.NextFace));
          }
          else { Faces_Next.Add(null); }
        }
      }

      // Starting at 1 hides preview on every output except the lines at index 0; the cast requires
      // each output parameter to implement IGH_PreviewObject, and this runs on every solve.
      for (int i = 1; i < Params.Output.Count; i++)
      {
        IGH_PreviewObject outputParam = (IGH_PreviewObject)Params.Output[i];
        outputParam.Hidden = true;
      }

      DA.SetDataList(0, Lines);
      DA.SetDataList(1, Pts_Start);
      DA.SetDataList(2, Pts_End);
      DA.SetDataList(3, Edges_PreviousEdge);
      DA.SetDataList(4, Edges_NextEdge);
      DA.SetDataList(5, Edges_PreviousSideEdge);
      DA.SetDataList(6, Edges_NextSideEdge);
      DA.SetDataList(7, Faces_Previous);
      DA.SetDataList(8, Faces_Next);
    }

    protected override System.Drawing.Bitmap Icon
    {
      get
      {
        return Properties.Resources.SMesh_Edge;
      }
    }

    /// <summary>
    /// Grasshopper identifies the component in saved definitions by this Guid, so changing it
    /// disconnects existing files.
    /// </summary>
    public override Guid ComponentGuid
    {
      get { return new Guid("{f4b47588-0a22-4886-a5be-22877965e470}"); }
    }


  }
}

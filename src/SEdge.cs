/*
 * Represents one edge of a structured grid mesh, addressed by a [u, v] index and one of four
 * directions: along U, along V, or across a quad on either diagonal. The constructor works out the
 * two endpoint vertex indices and the neighbouring edge and face indices from its own index and
 * the parent's face counts. It then writes its own index into both endpoint SPoints and builds a
 * Line from their locations. Neighbours are kept as index pairs into the parent's matrices and
 * looked up on demand, so the parent's StructuredVertices must be filled before any edge is built.
 */
using System;
using Rhino;
using Rhino.Geometry;
using Grasshopper.Kernel;
using System.Drawing;
using Grasshopper.Kernel.Types;
using SuperMesh.Enumerations;

namespace SuperMesh
{
  public class SEdge : GH_Goo<GH_Line>, IGetVertex, IGH_PreviewData
  {
    /// <summary>
    /// The line is rebuilt only by ConstructGeometry, so it keeps old positions after vertices move
    /// until the parent runs UpdateGeometry.
    /// </summary>
    public Line Geometry; // Geometry
    public int[] Point1; // First Point
    public int[] Point2; // Second Point
    /// <summary>
    /// Neighbour index pairs stay null at the grid border, so callers must check them before
    /// passing them to GetVertex or GetFace.
    /// </summary>
    public int[] PreviousEdge = null; // Previous Edge on Same Row/Column/Diagonal
    public int[] NextEdge = null; // Next Edge on Same Row/Column/Diagonal
    public int[] PreviousSideEdge = null; // Previous SEdge Perpendicular to the Current SEdge (for just proper neighbor detection)
    public int[] NextSideEdge = null; // Next SEdge Perpendicular to the Current SEdge(for just proper neighbor detection)
    /// <summary>
    /// Only the UEdge and VEdge cases fill the face indices; both stay null for diagonals.
    /// </summary>
    public int[] NextFace = null; // Face that is next in a row/column/diagonal
    public int[] PreviousFace = null; // Face that is previous in a row/column/diagonal
    public EdgeTypes Direction; // SEdge Directionality as an Enum State
    public SMesh BelongsTo; // SuperMesh this belongs to
    /// <summary>
    /// The constructor also hands this same array instance to the endpoint SPoints, so changing its
    /// contents changes their edge references too.
    /// </summary>
    public int[] StructuredIndex = new int[2]; // Index in Matrix Representation

    public SEdge()
    {
      // Default Constructor
    }


    /// <summary>
    /// The index must fit the matrix for its direction: UEdges are [UCount_Faces, VCount_Vertices],
    /// VEdges [UCount_Vertices, VCount_Faces], diagonals [UCount_Faces, VCount_Faces].
    /// </summary>
    public SEdge(SMesh parent, int[] index, EdgeTypes dir)
    {
      BelongsTo = parent;
      StructuredIndex = index;
      Direction = dir;

      //---[Connect Points to UEdges]

      // It's all mirrored
      Point1 = new int[2] { index[0], index[1] };

      // It's just straight up U Edges
      if (Direction == EdgeTypes.UEdge)
      {
        // For a UEdge at [2,1] in a grid of 4 by 3 faces, Point2 is [3,1], PreviousEdge [1,1],
        // NextEdge [3,1], PreviousSideEdge and PreviousFace [2,0], NextSideEdge [2,2] and NextFace
        // [2,1].
        Point2 = new int[2] { index[0] + 1, index[1] };

        if (index[0] > 0)
        {
          PreviousEdge = new int[2] { index[0] - 1, index[1] };
        }

        if (index[0] < BelongsTo.UCount_Faces - 1)
        {
          NextEdge = new int[2] { index[0] + 1, index[1] };
        }

        if (index[1] > 0)
        {
          PreviousSideEdge = new int[2] { index[0], index[1] - 1 };
          PreviousFace = new int[2] { index[0], index[1] - 1 };
        }

        // The bound is VCount_Faces, not one less, because UEdges have one more row than there are
        // faces; the top row has no side edge or face above it.
        if (index[1] < BelongsTo.VCount_Faces) NextSideEdge = new int[2] { index[0], index[1] + 1 };

        if (index[1] < BelongsTo.VCount_Faces) NextFace = new int[2] { index[0], index[1] };
      }

      // It's all flipped around
      else if (Direction == EdgeTypes.VEdge)
      {
        // VEdges mirror the UEdge case with the roles of u and v swapped.
        Point2 = new int[2] { index[0], index[1] + 1 };

        if (index[0] > 0)
        {
          PreviousSideEdge = new int[2] { index[0] - 1, index[1] };
          PreviousFace = new int[2] { index[0] - 1, index[1] };
        }

        if (index[0] < BelongsTo.UCount_Faces) NextSideEdge = new int[2] { index[0] + 1, index[1] };

        if (index[0] < BelongsTo.UCount_Faces) NextFace = new int[2] { index[0], index[1] };

        if (index[1] > 0)
        {
          PreviousEdge = new int[2] { index[0], index[1] - 1 };
        }

        if (index[1] < BelongsTo.VCount_Faces - 1)
        {
          NextEdge = new int[2] { index[0], index[1] + 1 };
        }
      }

      // It's like 1 > 1 between the indexes
      else if (Direction == EdgeTypes.DiagonalA)
      {
        // DiagonalA runs from the quad's corner [u,v] to [u+1,v+1], so its neighbours along the
        // same line step both indices together.
        Point2 = new int[2] { index[0] + 1, index[1] + 1 };

        if (index[0] > 0 && index[1] > 0)
        {
          PreviousEdge = new int[2] { index[0] - 1, index[1] - 1 };
        }

        if (index[0] < BelongsTo.UCount_Faces - 1 && index[1] < BelongsTo.VCount_Faces - 1)
        {
          NextEdge = new int[2] { index[0] + 1, index[1] + 1 };
        }

        if (index[1] < BelongsTo.VCount_Faces - 1 && index[0] > 0)
        {
          NextSideEdge = new int[2] { index[0] - 1, index[1] + 1 };
        }

        if (index[1] > 0 && index[0] < BelongsTo.UCount_Faces - 1)
        {
          PreviousSideEdge = new int[2] { index[0] + 1, index[1] - 1 };
        }

      }

      // It's like -1 < -1 between the indexes
      else if (Direction == EdgeTypes.DiagonalB)
      {
        // DiagonalB replaces the Point1 set above and runs from [u+1,v] to [u,v+1], so its next
        // edge along the line is [u-1,v+1].
        Point1 = new int[2] { index[0] + 1, index[1] };
        Point2 = new int[2] { index[0], index[1] + 1 };

        if (index[0] < BelongsTo.UCount_Faces - 1 && index[1] > 0)
        {
          PreviousEdge = new int[2] { index[0] + 1, index[1] - 1 };
        }

        if (index[0] > 0 && index[1] < BelongsTo.VCount_Faces - 1)
        {
          NextEdge = new int[2] { index[0] - 1, index[1] + 1 };
        }

        if (index[1] < BelongsTo.VCount_Faces - 1 && index[0] < BelongsTo.UCount_Faces - 1)
        {
          NextSideEdge = new int[2] { index[0] + 1, index[1] + 1 };
        }

        if (index[1] > 0 && index[0] > 0)
        {
          PreviousSideEdge = new int[2] { index[0] - 1, index[1] - 1 };
        }
      }

      // Connect SEdges to SPoints
      if (Direction == EdgeTypes.UEdge)
      {
        // Registers this edge on its endpoints: a UEdge is the right edge of Point1 and the left
        // edge of Point2, and the diagonals fill the matching corner slots.
        GetVertex(Point1).RIGHT_EDGE = index;
        GetVertex(Point2).LEFT_EDGE = index;
      }

      if (Direction == EdgeTypes.VEdge)
      {
        GetVertex(Point1).UP_EDGE = index;
        GetVertex(Point2).DOWN_EDGE = index;
      }

      if (Direction == EdgeTypes.DiagonalA)
      {
        GetVertex(Point1).U1V1_DIAGONAL = index;
        GetVertex(Point2).U0V0_DIAGONAL = index;
      }

      if (Direction == EdgeTypes.DiagonalB)
      {
        GetVertex(Point1).U0V1_DIAGONAL = index;
        GetVertex(Point2).U1V0_DIAGONAL = index;
      }

      // Geometry
      ConstructGeometry();
    }


    /// <summary>
    /// Reads the current endpoint locations, so it must run after vertices move for the line to
    /// follow them.
    /// </summary>
    public void ConstructGeometry()
    {
      Geometry = new Line(GetVertex(Point1).Location, GetVertex(Point2).Location);
    }

    /// <summary>
    /// Looks up the index pair in the parent's live matrix; a null pair throws.
    /// </summary>
    public SPoint GetVertex(int[] _index)
    {
      return BelongsTo.StructuredVertices[_index[0], _index[1]];
    }

    public SFace GetFace(int[] _index)
    {
      return BelongsTo.StructuredFaces[_index[0], _index[1]];
    }

    //---[Parameters etc]

    public override bool IsValid
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Branch order matters: a target type that accepts several of these goo types, such as
    /// IGH_Goo, matches the GH_Line branch first.
    /// </summary>
    public override bool CastTo<Q>(ref Q target)
    {
      if (typeof(Q).IsAssignableFrom(typeof(GH_Line)))
      {
        object ptr = new GH_Line(Geometry);
        target = (Q)ptr;
        return true;
      }
      else if (typeof(Q).IsAssignableFrom(typeof(GH_Curve)))
      {
        object ptr = new GH_Curve(Geometry.ToNurbsCurve());
        target = (Q)ptr;
        return true;
      }
      else if (typeof(Q).IsAssignableFrom(typeof(GH_Vector)))
      {
        // The vector is the offset from Point1 to Point2, recomputed from the current vertex
        // locations rather than from the stored line.
        object ptr = new GH_Vector(GetVertex(Point2).Location - GetVertex(Point1).Location);
        target = (Q)ptr;
        return true;
      }
      else
        return false;
    }

    public override string TypeDescription
    {
      get
      {
        return "A SuperEdge object (SEdge) containing information about the SuperMesh it belongs to, as well as its neighboring SPoints, SEdges & SFaces.";
      }
    }

    public override string TypeName
    {
      get
      {
        return "SEdge";
      }
    }

    public override string ToString()
    {
      return this.Direction.ToString() + " SuperEdge # " + StructuredIndex[0].ToString() + "," + StructuredIndex[1].ToString();
    }

    /// <summary>
    /// Returns this same instance, so the duplicate shares all state with the original.
    /// </summary>
    public override IGH_Goo Duplicate()
    {
      return this;
    }

    public BoundingBox ClippingBox
    {
      get { return this.Geometry.BoundingBox; }
    }

    public void DrawViewportWires(GH_PreviewWireArgs args)
    {
      // Display Size Match
      double ScreenSize;
      args.Viewport.GetWorldToScreenScale(Geometry.PointAt(0.5), out ScreenSize);

      if (Direction == EdgeTypes.UEdge)
      {
        args.Pipeline.DrawLine(Geometry, Color.DarkRed, 2);
        args.Pipeline.DrawArrow(Geometry, Color.DarkRed, 12, 1);
      }

      else if (Direction == EdgeTypes.VEdge)
      {
        args.Pipeline.DrawLine(Geometry, Color.DarkGreen, 2);
        args.Pipeline.DrawArrow(Geometry, Color.DarkGreen, 12, 1);
      }

      else if (Direction == EdgeTypes.DiagonalA)
      {
        // Diagonals are drawn dotted, with only an arrowhead at Point2, in the same colours as the
        // U and V edges.
        args.Pipeline.DrawDottedLine(Geometry, Color.DarkRed);
        args.Pipeline.DrawArrowHead(GetVertex(Point2).Location, (GetVertex(Point2).Location - GetVertex(Point1).Location), Color.DarkRed, 12, 1);
      }

      else if (Direction == EdgeTypes.DiagonalB)
      {
        args.Pipeline.DrawDottedLine(Geometry, Color.DarkGreen);
        args.Pipeline.DrawArrowHead(GetVertex(Point2).Location, (GetVertex(Point2).Location - GetVertex(Point1).Location), Color.DarkGreen, 12, 1);
      }
    }

    public void DrawViewportMeshes(GH_PreviewMeshArgs args)
    {
    }

  }
}

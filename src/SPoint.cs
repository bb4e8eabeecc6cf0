using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Geometry;
using Grasshopper.Kernel;
using System.Drawing;
using Grasshopper.Kernel.Types;
using SuperMesh.Enumerations;

namespace SuperMesh
{
  /// <summary>
  /// One grid vertex. It stores neighbours, edges and faces as [u, v] indices, which resolve
  /// through BelongsTo.
  /// </summary>
  public class SPoint : GH_Goo<GH_Point>, IGetVertex, IGH_PreviewData
  {
    public Point3d Location; // 3D Location
    public Point3d InitialLocation; // Initial Location Upon Construction
    public int UnstructuredIndex; // Index in UnstructuredList

    public int[] LEFT; // Index of Left Vertex
    public int[] RIGHT; // Index of Right Vertex
    public int[] DOWN; // Index of Down Vertex
    public int[] UP; // Index of Up Vertex
    public int[] UPRIGHT; // Index of Up Right Vertex
    public int[] UPLEFT; // Index of Up Left Vertex
    public int[] DOWNRIGHT; // Index of Down Right Vertex
    public int[] DOWNLEFT; // Index of Down Left Vertex

    public int[] LEFT_EDGE = null; // Index of Left SEdge
    public int[] RIGHT_EDGE = null; // Index of Right SEdge
    public int[] DOWN_EDGE = null; // Index of Down SEdge
    public int[] UP_EDGE = null; // Index of Up SEdge
    public int[] U0V0_DIAGONAL = null; // Index of U0V0 SEdge
    public int[] U1V0_DIAGONAL = null; // Index of U1V0 SEdge
    public int[] U1V1_DIAGONAL = null; // Index of U1V1 SEdge
    public int[] U0V1_DIAGONAL = null; // Index of U0V1 SEdge

    public int[] SouthWestFace = null; // Index of SW SFace
    public int[] NorthWestFace = null; // Index of NW SFace
    public int[] SouthEastFace = null; // Index of SE SFace
    public int[] NorthEastFace = null; // Index of NE SFace
    public List<int[]> CoincidentFaces = new List<int[]>();

    public int[] StructuredIndex = new int[2]; // [U,V] Index
    public SMesh BelongsTo; // Carry Reference to Parent Mesh Class
    public Vector3d UAxis; // Calculated UAxis Of Point
    public Vector3d VAxis; // Calculated VAxis Of Point
    public Vector3d WAxis; // Calculated WAxis Of Point
    public bool ShowText = true; // Hide Text if Small

    public SPoint()
    {
      // Default Constructor
    }

    //---[Constructor]
    public SPoint(SMesh parent, int[] index, Point3d Pt)
    {
      // BelongsTo must be set before the neighbour tests, which read its face counts.
      BelongsTo = parent;
      Location = Pt;
      InitialLocation = Pt;
      StructuredIndex = index;

      // Each neighbour index is null where it would fall off the grid. RIGHT exists only while u <
      // UCount_Faces, that is, off the last column.
      if (index[0] > 0)
      {
        LEFT = new int[2] { index[0] - 1, index[1] };
      }

      else
      {
        LEFT = null;
      }

      if (index[0] < BelongsTo.UCount_Faces)
      {
        RIGHT = new int[2] { index[0] + 1, index[1] };
      }
      else
      {
        RIGHT = null;
      }

      if (index[1] > 0)
      {
        DOWN = new int[2] { index[0], index[1] - 1 };
      }
      else
      {
        DOWN = null;
      }

      if (index[1] < BelongsTo.VCount_Faces)
      {
        UP = new int[2] { index[0], index[1] + 1 };
      }
      else
      {
        UP = null;
      }

      if (index[1] < BelongsTo.VCount_Faces && index[0] > 0)
      {
        UPLEFT = new int[2] { index[0] - 1, index[1] + 1 };
      }
      else
      {
        UPLEFT = null;
      }

      if (index[1] < BelongsTo.VCount_Faces && index[0] < BelongsTo.UCount_Faces)
      {
        UPRIGHT = new int[2] { index[0] + 1, index[1] + 1 };
      }
      else
      {
        UPRIGHT = null;
      }

      if (index[1] > 0 && index[0] > 0)
      {
        DOWNLEFT = new int[2] { index[0] - 1, index[1] - 1 };
      }
      else
      {
        DOWNLEFT = null;
      }

      if (index[1] > 0 && index[0] < BelongsTo.UCount_Faces)
      {
        DOWNRIGHT = new int[2] { index[0] + 1, index[1] - 1 };
      }
      else
      {
        DOWNRIGHT = null;
      }
    }

    // Compute SPoint Normal
    public void ComputeNormal()
    {
      // Entries are appended and not cleared here, so every call adds four more to the list.
      CoincidentFaces.Add(this.SouthWestFace);
      CoincidentFaces.Add(this.NorthWestFace);
      CoincidentFaces.Add(this.SouthEastFace);
      CoincidentFaces.Add(this.NorthEastFace);

      int counter = 0;

      // Null face indices mark grid borders and are skipped. A corner vertex averages one face and
      // an interior vertex averages four.
      foreach (int[] face in this.CoincidentFaces)
        if (face != null)
        {
          this.UAxis = this.UAxis + this.GetFace(face).UAxis;
          this.VAxis = this.VAxis + this.GetFace(face).VAxis;
          this.WAxis = this.WAxis + this.GetFace(face).WAxis;
          counter += 1;
        }

      // Dividing before Unitize leaves the direction unchanged. With no non-null face, counter
      // stays 0 and the axes become NaN.
      this.UAxis /= (double)counter;
      this.UAxis.Unitize();

      this.VAxis /= (double)counter;
      this.VAxis.Unitize();

      this.WAxis /= (double)counter;
      this.WAxis.Unitize();
    }

    public SPoint GetVertex(int[] _index)
    {
      return BelongsTo.StructuredVertices[_index[0], _index[1]];
    }

    /// <summary>
    /// Looks up quad faces only, not the triangle splits.
    /// </summary>
    public SFace GetFace(int[] _index)
    {
      return BelongsTo.StructuredFaces[_index[0], _index[1]];
    }

    /// <summary>
    /// Returns null for any edge type other than the four listed.
    /// </summary>
    public SEdge GetEdge(int[] _index, EdgeTypes direction)
    {
      if (direction == EdgeTypes.UEdge)
        return BelongsTo.UEdges[_index[0], _index[1]];

      else if (direction == EdgeTypes.VEdge)
        return BelongsTo.VEdges[_index[0], _index[1]];

      else if (direction == EdgeTypes.DiagonalA)
        return BelongsTo.DiagonalsA[_index[0], _index[1]];

      else if (direction == EdgeTypes.DiagonalB)
        return BelongsTo.DiagonalsB[_index[0], _index[1]];

      else
        return null;
    }

    //---[Parameters etc]

    public override bool IsValid
    {
      get
      {
        return true;
      }
    }

    public override bool CastTo<Q>(ref Q target)
    {
      if (typeof(Q).IsAssignableFrom(typeof(GH_Point)))
      {
        object ptr = new GH_Point(Location);
        target = (Q)ptr;
        return true;
      }
      else if (typeof(Q).IsAssignableFrom(typeof(GH_Plane)))
      {
        // UAxis and VAxis carry meaning only after ComputeNormal has run.
        object ptr = new GH_Plane(new Plane(Location, UAxis, VAxis));
        target = (Q)ptr;
        return true;
      }
      else if (typeof(Q).IsAssignableFrom(typeof(GH_Vector)))
      {
        // Position vector from the world origin to Location.
        object ptr = new GH_Vector(new Vector3d(Location.X, Location.Y, Location.Z));
        target = (Q)ptr;
        return true;
      }

      else return false;
    }

    public override string TypeName
    {
      get
      {
        return "SPoint";
      }
    }

    public override string TypeDescription
    {
      get
      {
        return "A SuperPoint object (SPoint) containing information about the SuperMesh it belongs to, as well as its neighboring SPoints, SEdges & SFaces.";
      }
    }

    public override string ToString()
    {
      return "SuperPoint # " + StructuredIndex[0].ToString() + "," + StructuredIndex[1].ToString();
    }

    public override IGH_Goo Duplicate()
    {
      // Returns this same instance, so a duplicate shares all state with the original.
      return this;
    }

    public BoundingBox ClippingBox
    {
      // A 0.5-unit cube centred on Location.
      get { return new Box(new Plane(this.Location, Vector3d.ZAxis), new Interval(-0.25, 0.25), new Interval(-0.25, 0.25), new Interval(-0.25, 0.25)).BoundingBox; }
    }

    public void DrawViewportWires(GH_PreviewWireArgs args)
    {
      // Display Size Match
      double ScreenSize;
      args.Viewport.GetWorldToScreenScale(Location, out ScreenSize);
      // Size follows the screen scale, clamped to 2..14 pixels. The int cast happens before the
      // division by 7, so the result truncates. Example: ScreenSize 20 gives 20^1.2 ≈ 36.4, cast
      // to 36, then 36 / 7 = 5.
      args.Pipeline.DrawPoint(Location, Rhino.Display.PointStyle.X, Math.Max(Math.Min((int)Math.Pow(ScreenSize, 1.2) / 7, 14), 2), Color.Black);
    }

    public void DrawViewportMeshes(GH_PreviewMeshArgs args)
    {
      // no mesh preview
    }

  }
}

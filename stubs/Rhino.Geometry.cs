// Stand-in for RhinoCommon's Rhino.Geometry, which cannot run here: plain geometry values that really compute
// what SuperMesh, its example and its tests call (see shared/STANDIN.md).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
    public struct Point3d
    {
        public double X, Y, Z;
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public Point3d(Point3d p) : this(p.X, p.Y, p.Z) { }
        public double DistanceTo(Point3d other) => (this - other).Length;
        public static Point3d operator +(Point3d p, Vector3d v) => new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
        public static Point3d operator -(Point3d p, Vector3d v) => new Point3d(p.X - v.X, p.Y - v.Y, p.Z - v.Z);
        public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Point3d operator *(Point3d p, double t) => new Point3d(p.X * t, p.Y * t, p.Z * t);
        public static Point3d operator +(Point3d a, Point3d b) => new Point3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static explicit operator Vector3d(Point3d p) => new Vector3d(p.X, p.Y, p.Z);
        public static implicit operator Point3d(Point3f p) => new Point3d(p.X, p.Y, p.Z);
        public override string ToString() => $"{X},{Y},{Z}";
    }

    public struct Point3f
    {
        public float X, Y, Z;
        public Point3f(float x, float y, float z) { X = x; Y = y; Z = z; }
    }

    public struct Vector3d
    {
        public double X, Y, Z;
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public Vector3d(Vector3d v) : this(v.X, v.Y, v.Z) { }
        public static Vector3d ZAxis => new Vector3d(0, 0, 1);
        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);
        public bool Unitize()
        {
            double l = Length;
            if (l == 0 || double.IsNaN(l)) return false;
            X /= l; Y /= l; Z /= l;
            return true;
        }
        public static Vector3d CrossProduct(Vector3d a, Vector3d b) =>
            new Vector3d(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        public static Vector3d Subtract(Vector3d a, Vector3d b) => a - b;
        public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3d operator *(Vector3d v, double t) => new Vector3d(v.X * t, v.Y * t, v.Z * t);
        public static Vector3d operator /(Vector3d v, double t) => new Vector3d(v.X / t, v.Y / t, v.Z / t);
        public override string ToString() => $"{X},{Y},{Z}";
    }

    public struct Interval
    {
        public double T0, T1;
        public Interval(double t0, double t1) { T0 = t0; T1 = t1; }
        public double Min => Math.Min(T0, T1);
        public double Max => Math.Max(T0, T1);
        public bool IncludesParameter(double t) => t >= Min && t <= Max;
        public double NormalizedParameterAt(double t) => T1 == T0 ? 0 : (t - T0) / (T1 - T0);
    }

    public struct BoundingBox
    {
        public Point3d Min, Max;
        public bool IsValid;
        public BoundingBox(IEnumerable<Point3d> points) : this()
        {
            foreach (Point3d p in points) Union(p);
        }
        public static BoundingBox Empty => new BoundingBox();
        public Point3d Center => new Point3d((Min.X + Max.X) / 2, (Min.Y + Max.Y) / 2, (Min.Z + Max.Z) / 2);
        public void Union(Point3d p)
        {
            if (!IsValid) { Min = p; Max = p; IsValid = true; return; }
            Min = new Point3d(Math.Min(Min.X, p.X), Math.Min(Min.Y, p.Y), Math.Min(Min.Z, p.Z));
            Max = new Point3d(Math.Max(Max.X, p.X), Math.Max(Max.Y, p.Y), Math.Max(Max.Z, p.Z));
        }
        public void Union(BoundingBox b)
        {
            if (b.IsValid) { Union(b.Min); Union(b.Max); }
        }
    }

    public struct Plane
    {
        public Point3d Origin;
        public Vector3d XAxis, YAxis, ZAxis;
        public Plane(Point3d origin, Vector3d xDirection, Vector3d yDirection)
        {
            Origin = origin;
            XAxis = xDirection; XAxis.Unitize();
            ZAxis = Vector3d.CrossProduct(xDirection, yDirection); ZAxis.Unitize();
            YAxis = Vector3d.CrossProduct(ZAxis, XAxis); YAxis.Unitize();
        }
        public Plane(Point3d origin, Vector3d normal)
        {
            Origin = origin;
            ZAxis = normal; ZAxis.Unitize();
            XAxis = Math.Abs(ZAxis.Z) < 0.9 ? Vector3d.CrossProduct(new Vector3d(0, 0, 1), ZAxis) : new Vector3d(1, 0, 0);
            XAxis.Unitize();
            YAxis = Vector3d.CrossProduct(ZAxis, XAxis);
        }
        public Point3d PointAt(double u, double v, double w) => Origin + XAxis * u + YAxis * v + ZAxis * w;
    }

    public struct Box
    {
        public Plane Plane;
        public Interval X, Y, Z;
        public Box(Plane plane, Interval x, Interval y, Interval z) { Plane = plane; X = x; Y = y; Z = z; }
        public BoundingBox BoundingBox
        {
            get
            {
                var box = BoundingBox.Empty;
                foreach (double u in new[] { X.T0, X.T1 })
                    foreach (double v in new[] { Y.T0, Y.T1 })
                        foreach (double w in new[] { Z.T0, Z.T1 })
                            box.Union(Plane.PointAt(u, v, w));
                return box;
            }
        }
    }

    public struct Line
    {
        public Point3d From, To;
        public Line(Point3d from, Point3d to) { From = from; To = to; }
        public double Length => From.DistanceTo(To);
        public Point3d PointAt(double t) => From + (To - From) * t;
        public BoundingBox BoundingBox => new BoundingBox(new[] { From, To });
        public NurbsCurve ToNurbsCurve() => new NurbsCurve(new[] { From, To });
    }

    /// <summary>
    /// GeometryBase has no members here, unlike RhinoCommon's, which offers transforms, bounding
    /// boxes, duplication and user data.
    /// </summary>
    public abstract class GeometryBase
    {
    }

    /// <summary>A point object (Rhino.Geometry.Point).</summary>
    public class Point : GeometryBase
    {
        public Point3d Location;
        public Point(Point3d location) { Location = location; }
    }

    public abstract class Curve : GeometryBase
    {
    }

    /// <summary>A degree-1 curve through its control points: enough for lines and polylines.</summary>
    public class NurbsCurve : Curve
    {
        public List<Point3d> Points;
        public NurbsCurve(IEnumerable<Point3d> points) { Points = points.ToList(); }
    }

    public class Polyline : List<Point3d>
    {
        public Polyline(IEnumerable<Point3d> points) : base(points) { }
        public NurbsCurve ToNurbsCurve() => new NurbsCurve(this);
    }

    public abstract class Surface : GeometryBase
    {
        public abstract Interval Domain(int direction);
        public abstract bool SetDomain(int direction, Interval domain);
        public abstract bool Evaluate(double u, double v, int numberDerivatives, out Point3d point, out Vector3d[] derivatives);
        public abstract Surface Reverse(int direction, bool inPlace);
        public abstract Surface Transpose(bool inPlace);
        public abstract GeometryBase Duplicate();
        public Point3d PointAt(double u, double v)
        {
            Evaluate(u, v, 0, out Point3d p, out _);
            return p;
        }
    }

    /// <summary>
    /// A bilinear patch: corners[0..3] at (u0,v0), (u1,v0), (u1,v1), (u0,v1) of its domain. Three corners give a
    /// degenerate patch whose fourth corner sits on the third.
    /// </summary>
    public class NurbsSurface : Surface
    {
        private Point3d[] corners;
        private Interval[] domains = { new Interval(0, 1), new Interval(0, 1) };

        private NurbsSurface(Point3d[] corners) { this.corners = corners; }

        public static NurbsSurface CreateFromCorners(Point3d corner1, Point3d corner2, Point3d corner3, Point3d corner4) =>
            new NurbsSurface(new[] { corner1, corner2, corner3, corner4 });

        public static NurbsSurface CreateFromCorners(Point3d corner1, Point3d corner2, Point3d corner3) =>
            new NurbsSurface(new[] { corner1, corner2, corner3, corner3 });

        public override Interval Domain(int direction) => domains[direction];

        public override bool SetDomain(int direction, Interval domain)
        {
            if (domain.T0 >= domain.T1) return false;
            domains[direction] = domain;
            return true;
        }

        public override bool Evaluate(double u, double v, int numberDerivatives, out Point3d point, out Vector3d[] derivatives)
        {
            double s = domains[0].NormalizedParameterAt(u), t = domains[1].NormalizedParameterAt(v);
            Point3d bottom = corners[0] * (1 - s) + corners[1] * s;
            Point3d top = corners[3] * (1 - s) + corners[2] * s;
            point = bottom * (1 - t) + top * t;
            Vector3d du = ((corners[1] - corners[0]) * (1 - t) + (corners[2] - corners[3]) * t) / (domains[0].T1 - domains[0].T0);
            Vector3d dv = (top - bottom) / (domains[1].T1 - domains[1].T0);
            // Any derivative count above zero yields only the two first derivatives, u then v.
            // RhinoCommon, for a count of two, also returns the three second derivatives.
            derivatives = numberDerivatives > 0 ? new[] { du, dv } : new Vector3d[0];
            return true;
        }

        public override Surface Reverse(int direction, bool inPlace)
        {
            NurbsSurface target = inPlace ? this : (NurbsSurface)Duplicate();
            Point3d[] c = target.corners;
            target.corners = direction == 0 ? new[] { c[1], c[0], c[3], c[2] } : new[] { c[3], c[2], c[1], c[0] };
            Interval d = target.domains[direction];
            target.domains[direction] = new Interval(-d.T1, -d.T0);
            return target;
        }

        public override Surface Transpose(bool inPlace)
        {
            NurbsSurface target = inPlace ? this : (NurbsSurface)Duplicate();
            Point3d[] c = target.corners;
            target.corners = new[] { c[0], c[3], c[2], c[1] };
            target.domains = new[] { target.domains[1], target.domains[0] };
            return target;
        }

        public override GeometryBase Duplicate() =>
            new NurbsSurface((Point3d[])corners.Clone()) { domains = (Interval[])domains.Clone() };
    }

    public struct MeshFace
    {
        public int A, B, C, D;
        public MeshFace(int a, int b, int c) { A = a; B = b; C = c; D = c; }
        public MeshFace(int a, int b, int c, int d) { A = a; B = b; C = c; D = d; }
        public bool IsTriangle => C == D;
    }

    public class Mesh : GeometryBase
    {
        public Collections.MeshVertexList Vertices { get; } = new Collections.MeshVertexList();
        public Collections.MeshFaceList Faces { get; } = new Collections.MeshFaceList();
        public Collections.MeshVertexNormalList Normals { get; }

        public Mesh() { Normals = new Collections.MeshVertexNormalList(this); }

        public Mesh DuplicateMesh()
        {
            var copy = new Mesh();
            copy.Vertices.AddRange(Vertices);
            copy.Faces.AddRange(Faces);
            copy.Normals.AddRange(Normals);
            return copy;
        }

        public BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(Vertices.Select(v => (Point3d)v));
    }
}

namespace Rhino.Geometry.Collections
{
    public class MeshVertexList : List<Point3f>
    {
        public int Add(Point3d vertex)
        {
            base.Add(new Point3f((float)vertex.X, (float)vertex.Y, (float)vertex.Z));
            return Count - 1;
        }

        public void AddVertices(IEnumerable<Point3d> vertices)
        {
            foreach (Point3d v in vertices) Add(v);
        }
    }

    public class MeshFaceList : List<MeshFace>
    {
        public int AddFace(int a, int b, int c) { Add(new MeshFace(a, b, c)); return Count - 1; }
        public int AddFace(int a, int b, int c, int d) { Add(new MeshFace(a, b, c, d)); return Count - 1; }
    }

    public class MeshVertexNormalList : List<Vector3d>
    {
        private readonly Mesh mesh;
        public MeshVertexNormalList(Mesh mesh) { this.mesh = mesh; }

        /// <summary>Each vertex normal is the unitized sum of the normals of the faces around it.</summary>
        public bool ComputeNormals()
        {
            var sums = new Vector3d[mesh.Vertices.Count];
            foreach (MeshFace f in mesh.Faces)
            {
                int[] corners = f.IsTriangle ? new[] { f.A, f.B, f.C } : new[] { f.A, f.B, f.C, f.D };
                Point3d a = mesh.Vertices[f.A], b = mesh.Vertices[f.B], c = mesh.Vertices[f.C], d = mesh.Vertices[f.D];
                Vector3d n = f.IsTriangle ? Vector3d.CrossProduct(b - a, c - a) : Vector3d.CrossProduct(c - a, d - b);
                foreach (int i in corners) sums[i] += n;
            }
            Clear();
            foreach (Vector3d s in sums)
            {
                Vector3d n = s;
                n.Unitize();
                Add(n);
            }
            return true;
        }
    }
}

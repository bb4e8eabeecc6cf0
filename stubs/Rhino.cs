// Stand-in for RhinoCommon's document and display, which cannot run here: the active viewport answers the scale
// the host sets, and the display pipeline records each Draw call it gets (see shared/STANDIN.md).
using System.Collections.Generic;
using System.Drawing;
using Rhino.Geometry;

namespace Rhino
{
    public class RhinoDoc
    {
        public static RhinoDoc ActiveDoc { get; } = new RhinoDoc();
        public Display.ViewTable Views { get; } = new Display.ViewTable();
    }
}

namespace Rhino.Display
{
    public class ViewTable
    {
        public RhinoView ActiveView { get; } = new RhinoView();
    }

    public class RhinoView
    {
        public RhinoViewport ActiveViewport { get; } = new RhinoViewport();
    }

    public class RhinoViewport
    {
        /// <summary>Pixels per world unit; the host sets it.</summary>
        public double PixelsPerUnit = 1.0;

        /// <summary>
        /// The point is ignored and the host-set scale is returned, unlike RhinoCommon, where the
        /// scale depends on the point's depth in a perspective view.
        /// </summary>
        public bool GetWorldToScreenScale(Point3d pointInFrustum, out double pixelsPerUnit)
        {
            pixelsPerUnit = PixelsPerUnit;
            return true;
        }
    }

    public enum PointStyle { Simple, X }

    public class DisplayMaterial
    {
        public Color Diffuse;
        public double Transparency;
        public DisplayMaterial(Color diffuse, double transparency) { Diffuse = diffuse; Transparency = transparency; }
    }

    /// <summary>One Draw call: what was drawn, where, its colour and its text.</summary>
    public class DrawCall
    {
        public string What;
        public object Where;
        public Color Color;
        public string Text;
    }

    public class DisplayPipeline
    {
        public List<DrawCall> Calls { get; } = new List<DrawCall>();

        private void Record(string what, object where, Color color, string text = null) =>
            Calls.Add(new DrawCall { What = what, Where = where, Color = color, Text = text });

        /// <summary>
        /// Only kind, place, colour and text are kept, and style, radius, thickness and arrow sizes
        /// are dropped, unlike RhinoCommon, which draws with all of them.
        /// </summary>
        public void DrawPoint(Point3d point, PointStyle style, int radius, Color color) => Record("Point", point, color);
        public void DrawLine(Line line, Color color, int thickness) => Record("Line", line, color);
        public void DrawDottedLine(Line line, Color color) => Record("DottedLine", line, color);
        public void DrawArrow(Line line, Color color, double screenSize, double relativeSize) => Record("Arrow", line, color);
        public void DrawArrowHead(Point3d tip, Vector3d direction, Color color, double screenSize, double relativeSize) => Record("ArrowHead", tip, color);
        public void DrawCurve(Curve curve, Color color, int thickness) => Record("Curve", curve, color);
        public void DrawMeshShaded(Mesh mesh, DisplayMaterial material) => Record("MeshShaded", mesh, material.Diffuse);
        public void DrawMeshWires(Mesh mesh, Color color) => Record("MeshWires", mesh, color);
        public void Draw2dText(string text, Color color, Point3d worldLocation, bool middleJustified, int height) => Record("Text", worldLocation, color, text);
    }
}

namespace Rhino.DocObjects
{
    internal static class Namespace { }
}
namespace Rhino.Collections
{
    internal static class Namespace { }
}

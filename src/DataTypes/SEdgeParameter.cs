/*
 * A Grasshopper parameter that holds SEdge values and draws them in the Rhino viewport. Each edge
 * appears as a line with an arrowhead, colored and styled by its direction, plus a label of its
 * two-part structured index once the view is zoomed in far enough. After each solution,
 * OnVolatileDataCollected sets the ShowText flag from the item count, and DrawViewportWires reads
 * that flag on every redraw. The shaded-mesh preview pass draws nothing.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Grasshopper.GUI;

using Rhino;
using Rhino.Geometry;

namespace SuperMesh.DataTypes
{
    public class SEdgeParameter : GH_Param<SEdge>, IGH_PreviewObject
    {
        /// <summary>
        /// Recomputed on every data collection: true for 500 items or fewer, false above that.
        /// DrawViewportWires draws labels only when this flag and the screen-scale test both pass.
        /// Any value set from outside is overwritten at the next collection.
        /// </summary>
        public bool ShowText;
        /// <summary>
        /// Backing field for Hidden, which Grasshopper toggles when the preview is switched on or
        /// off.
        /// </summary>
        bool m_hidden = false;

        /// <summary>
        /// Passes the name, nickname, description, tab "Params" and subcategory "Geometry". Labels
        /// start enabled until the first collection decides otherwise.
        /// </summary>
        public SEdgeParameter() : base(new GH_InstanceDescription("SuperEdge","SEdge","A container for SuperEdge objects.","Params","Geometry"))
        {
            this.ShowText = true;
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.SMesh_EdgeParam_04;

        public override System.Guid ComponentGuid => new System.Guid("{f750dedd-db95-48d5-9425-b5da9bf7cb1b}");

        /// <summary>
        /// Places the parameter in the fifth group of its toolbar panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.quinary;

        /// <summary>
        /// Runs after the parameter has gathered its values for a solution. The base call comes
        /// first so that VolatileDataCount reflects the new data.
        /// </summary>
        protected override void OnVolatileDataCollected()
        {
            base.OnVolatileDataCollected();

            // For example, 501 edges turn labels off, while 500 keep them on. Because the else
            // branch resets the flag, labels come back when the count drops again.
            if (this.VolatileDataCount > 500)
            {
                this.ShowText = false;

                // The remark is only added while the preview is visible.
                if (!this.Hidden)
                    this.AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Due to the large number of SEdges (>500), their UV Index Labels will not be displayed in the Rhino viewport to preserve performance.");
            }
            else
                this.ShowText = true;
        }

        /// <summary>
        /// The base helper computes a box around all volatile data, and Rhino uses it for its
        /// clipping planes so the preview is not cut off.
        /// </summary>
        public BoundingBox ClippingBox => Preview_ComputeClippingBox();
        public void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            // DO NOTHING
        }

        /// <summary>
        /// AllData(true) walks every branch and skips null items. Edges whose Direction is None
        /// match no branch and are not drawn.
        /// </summary>
        public void DrawViewportWires(IGH_PreviewArgs args)
        {
            foreach (SEdge _edge in VolatileData.AllData(true))
            {
                // Measures how many screen pixels one world unit spans at the edge midpoint (line
                // parameter 0.5). Labels need a value above 15, so they disappear when zoomed out.
                double _screenScale; args.Viewport.GetWorldToScreenScale(_edge.Geometry.PointAt(0.5), out _screenScale);

                // U edges are solid dark red lines of width 2. The arrowhead sits on the Point2
                // vertex and points along Point1→Point2, showing the edge's orientation.
                if (_edge.Direction == Enumerations.EdgeTypes.UEdge)
                {
                    args.Display.DrawLine(_edge.Geometry, System.Drawing.Color.DarkRed, 2);
                    args.Display.DrawArrowHead(_edge.GetVertex(_edge.Point2).Location, _edge.GetVertex(_edge.Point2).Location - _edge.GetVertex(_edge.Point1).Location, System.Drawing.Color.DarkRed, 12, 1);

                    // The label reads like "{3,4}" from StructuredIndex[0] and [1]. It is placed
                    // 0.3 world units below the midpoint in Y.
                    if (_screenScale > 15 && this.ShowText)
                        args.Display.Draw2dText($"{{{_edge.StructuredIndex[0].ToString()},{_edge.StructuredIndex[1].ToString()}}}", System.Drawing.Color.DarkRed, new Point3d(_edge.Geometry.PointAt(0.5).X, _edge.Geometry.PointAt(0.5).Y - 0.3, _edge.Geometry.PointAt(0.5).Z), true, 12);
                }
                else if (_edge.Direction == Enumerations.EdgeTypes.VEdge)
                {
                    // V edges are drawn the same way in dark green.
                    args.Display.DrawLine(_edge.Geometry, System.Drawing.Color.DarkGreen, 2);
                    args.Display.DrawArrowHead(_edge.GetVertex(_edge.Point2).Location, _edge.GetVertex(_edge.Point2).Location - _edge.GetVertex(_edge.Point1).Location, System.Drawing.Color.DarkGreen, 12, 1);

                    // The V label is shifted 0.4 units in negative X instead of in Y.
                    if (_screenScale > 15 && this.ShowText)
                        args.Display.Draw2dText($"{{{_edge.StructuredIndex[0].ToString()},{_edge.StructuredIndex[1].ToString()}}}", System.Drawing.Color.DarkGreen, new Point3d(_edge.Geometry.PointAt(0.5).X - 0.4, _edge.Geometry.PointAt(0.5).Y, _edge.Geometry.PointAt(0.5).Z), true, 12);
                }
                else if (_edge.Direction == Enumerations.EdgeTypes.DiagonalA)
                {
                    // Diagonals are dotted lines with the same arrowhead rule: A in dark red, B in
                    // dark green. Their labels sit exactly at the midpoint, with no offset.
                    args.Display.DrawDottedLine(_edge.Geometry, System.Drawing.Color.DarkRed);
                    args.Display.DrawArrowHead(_edge.GetVertex(_edge.Point2).Location, _edge.GetVertex(_edge.Point2).Location - _edge.GetVertex(_edge.Point1).Location, System.Drawing.Color.DarkRed, 12, 1);

                    if (_screenScale > 15 && this.ShowText)
                        args.Display.Draw2dText($"{{{_edge.StructuredIndex[0].ToString()},{_edge.StructuredIndex[1].ToString()}}}", System.Drawing.Color.DarkRed, new Point3d(_edge.Geometry.PointAt(0.5).X, _edge.Geometry.PointAt(0.5).Y, _edge.Geometry.PointAt(0.5).Z), true, 12);
                }
                else if (_edge.Direction == Enumerations.EdgeTypes.DiagonalB)
                {
                    args.Display.DrawDottedLine(_edge.Geometry, System.Drawing.Color.DarkGreen);
                    args.Display.DrawArrowHead(_edge.GetVertex(_edge.Point2).Location, _edge.GetVertex(_edge.Point2).Location - _edge.GetVertex(_edge.Point1).Location, System.Drawing.Color.DarkGreen, 12, 1);

                    if (_screenScale > 15 && this.ShowText)
                        args.Display.Draw2dText($"{{{_edge.StructuredIndex[0].ToString()},{_edge.StructuredIndex[1].ToString()}}}", System.Drawing.Color.DarkGreen, new Point3d(_edge.Geometry.PointAt(0.5).X, _edge.Geometry.PointAt(0.5).Y, _edge.Geometry.PointAt(0.5).Z), true, 12);
                }
            }
        }

        /// <summary>
        /// Read in OnVolatileDataCollected to decide whether the remark is shown.
        /// </summary>
        public bool Hidden { get => m_hidden; set => m_hidden = value; }
        public bool IsPreviewCapable => true;

    }
}

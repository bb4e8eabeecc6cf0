/*
 * A Grasshopper parameter that holds SFace values and previews each face as its four bounding
 * edges drawn as arrows, U edges in red and V edges in green. TriangleA and TriangleB faces also
 * get a dotted diagonal, fetched from the owning SMesh's diagonal arrays by the face's structured
 * index. When zoomed in, each face gets an index label at its box center. OnVolatileDataCollected
 * sets ShowText from the item count after each solution, and DrawViewportWires reads it on every
 * redraw.
 */
using System;
using System.Linq;
using System.Windows.Forms;


using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Grasshopper.GUI;

using Rhino;
using Rhino.Geometry;

namespace SuperMesh.DataTypes
{
    public class SFaceParameter : GH_Param<SFace>, IGH_PreviewObject
    {
        /// <summary>
        /// Follows the same rule as the other parameters: false above 500 collected faces, true
        /// otherwise, and reset at each collection.
        /// </summary>
        public bool ShowText;
        bool m_hidden = false;

        public SFaceParameter() : base(new GH_InstanceDescription("SuperFace","SFace","A container for SuperFace objects.","Params","Geometry"))
        {
            this.ShowText = true;
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.SMesh_SFaceParam_05;

        /// <summary>
        /// The base call runs first so that VolatileDataCount counts the new faces before the 500
        /// threshold is checked.
        /// </summary>
        protected override void OnVolatileDataCollected()
        {
            base.OnVolatileDataCollected();

            if (this.VolatileDataCount > 500)
            {
                this.ShowText = false;

                if (!this.Hidden)
                    this.AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Due to the large number of SFaces (>500), their UV Index Labels will not be displayed in the Rhino viewport to preserve performance.");
            }
            else
                this.ShowText = true;
        }

        public override Guid ComponentGuid => new Guid("{f750dedd-db95-48d5-9425-b5da9bf7cd1d}");

        public override GH_Exposure Exposure => GH_Exposure.quinary;

        /// <summary>
        /// The box covers all collected faces, so Rhino's clipping planes include the preview.
        /// </summary>
        public BoundingBox ClippingBox => this.Preview_ComputeClippingBox();
        public void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            //DO NOTHING
        }

        public void DrawViewportWires(IGH_PreviewArgs args)
        {
            foreach (SFace _face in VolatileData.AllData(true))
            {
                // Screen scale is taken at the center of the face's clipping box, the same point
                // later used for the label.
                double _screenScale; args.Viewport.GetWorldToScreenScale(_face.ClippingBox.Center, out _screenScale);

                // U0 and U1 are looked up as U edges and V0 and V1 as V edges, so every face draws
                // all four edges, triangles included.
                SEdge _arrow1 = _face.GetEdge(_face.U0, Enumerations.EdgeTypes.UEdge);
                SEdge _arrow2 = _face.GetEdge(_face.U1, Enumerations.EdgeTypes.UEdge);
                SEdge _arrow3 = _face.GetEdge(_face.V0, Enumerations.EdgeTypes.VEdge);
                SEdge _arrow4 = _face.GetEdge(_face.V1, Enumerations.EdgeTypes.VEdge);

                // DrawLine gives the width-2 stroke, and DrawArrow over the same line adds the
                // arrowhead showing edge direction.
                args.Display.DrawLine(_arrow1.Geometry, System.Drawing.Color.DarkRed, 2);
                args.Display.DrawArrow(_arrow1.Geometry, System.Drawing.Color.DarkRed, 12, 1);

                args.Display.DrawLine(_arrow2.Geometry, System.Drawing.Color.DarkRed, 2);
                args.Display.DrawArrow(_arrow2.Geometry, System.Drawing.Color.DarkRed, 12, 1);

                args.Display.DrawLine(_arrow3.Geometry, System.Drawing.Color.DarkGreen, 2);
                args.Display.DrawArrow(_arrow3.Geometry, System.Drawing.Color.DarkGreen, 12, 1);

                args.Display.DrawLine(_arrow4.Geometry, System.Drawing.Color.DarkGreen, 2);
                args.Display.DrawArrow(_arrow4.Geometry, System.Drawing.Color.DarkGreen, 12, 1);

                // Only triangle faces get a diagonal; Quad and None faces draw none. The diagonal
                // is indexed by the face's [0],[1] structured index in the owner's DiagonalsA
                // array.
                if (_face.Type == Enumerations.FaceTypes.TriangleA)
                {
                    SEdge _dArrow = _face.BelongsTo.DiagonalsA[_face.StructuredIndex[0], _face.StructuredIndex[1]];

                    args.Display.DrawDottedLine(_dArrow.Geometry, System.Drawing.Color.DarkRed);
                    args.Display.DrawArrowHead(_dArrow.GetVertex(_dArrow.Point2).Location, _dArrow.GetVertex(_dArrow.Point2).Location - _dArrow.GetVertex(_dArrow.Point1).Location, System.Drawing.Color.DarkRed, 12, 1);

                }
                else if (_face.Type == Enumerations.FaceTypes.TriangleB)
                {
                    // TriangleB faces read from DiagonalsB instead and draw the diagonal in dark
                    // green.
                    SEdge _dArrow = _face.BelongsTo.DiagonalsB[_face.StructuredIndex[0], _face.StructuredIndex[1]];

                    args.Display.DrawDottedLine(_dArrow.Geometry, System.Drawing.Color.DarkGreen);
                    args.Display.DrawArrowHead(_dArrow.GetVertex(_dArrow.Point2).Location, _dArrow.GetVertex(_dArrow.Point2).Location - _dArrow.GetVertex(_dArrow.Point1).Location, System.Drawing.Color.DarkGreen, 12, 1);

                }

                if (_screenScale > 15 && this.ShowText)
                {
                    // The font shrinks on dense meshes. If the smaller of the owner's U and V
                    // vertex counts exceeds 20, a tenth of it (integer division) is subtracted
                    // from 12. For example, 35×50 vertices gives 3 and a size of 9, while 20×100
                    // gives 0 and a size of 12.
                    int _subtrahend = 0;
                    if (Math.Min(_face.BelongsTo.UCount_Vertices, _face.BelongsTo.VCount_Vertices) > 20)
                        _subtrahend = Math.Min(_face.BelongsTo.UCount_Vertices, _face.BelongsTo.VCount_Vertices) / 10;

                    // Math.Max keeps the size at 1 or more. For example, a minimum count of 130
                    // gives 12 − 13 = −1, which is raised to 1.
                    args.Display.Draw2dText($"{{{_face.StructuredIndex[0].ToString()},{_face.StructuredIndex[1].ToString()}}}", System.Drawing.Color.DarkBlue, new Point3d(_face.ClippingBox.Center), true, Math.Max(12 - _subtrahend, 1));
                }
            }
        }

        public bool Hidden { get => m_hidden; set => m_hidden = value; }
        public bool IsPreviewCapable => true;
    }
}

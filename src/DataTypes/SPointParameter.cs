/*
 * A Grasshopper parameter that holds SPoint values and draws each one as a black X marker whose
 * size follows the zoom. When zoomed in far enough, each point also gets a label of its two-part
 * structured index. After each solution, OnVolatileDataCollected turns labels off above 500
 * points, and DrawViewportWires reads that ShowText flag on every redraw.
 */
using System;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Grasshopper.GUI;

using Rhino;
using Rhino.Geometry;

namespace SuperMesh.DataTypes
{
    public class SPointParameter : GH_Param<SPoint>, IGH_PreviewObject
    {
        /// <summary>
        /// Reset at each data collection: false for more than 500 points, true otherwise.
        /// </summary>
        public bool ShowText;
        bool m_hidden = false;

        public SPointParameter() : base(new GH_InstanceDescription("SuperPoint","SPoint","A collection of SuperPoint objects.","Params","Geometry"))
        {
            this.ShowText = true;
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.SMesh_SPointParam_03;

        public override System.Guid ComponentGuid => new System.Guid("{f750dedd-db95-48d5-9425-b5da9bf7ca1a}");

        public override GH_Exposure Exposure => GH_Exposure.quinary;

        /// <summary>
        /// The base call runs first so that VolatileDataCount reflects the newly collected points.
        /// </summary>
        protected override void OnVolatileDataCollected()
        {
            base.OnVolatileDataCollected();

            if (this.VolatileDataCount > 500)
            {
                this.ShowText = false;

                if (!this.Hidden)
                    this.AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Due to the large number of SPoints (>500), their UV Index Labels will not be displayed in the Rhino viewport to preserve performance.");
            }
            else
                this.ShowText = true;
        }

        public BoundingBox ClippingBox => Preview_ComputeClippingBox();
        public void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            // DO NOTHING
        }

        public void DrawViewportWires(IGH_PreviewArgs args)
        {
            // AllData(true) visits every branch and skips null entries.
            foreach (SPoint _point in VolatileData.AllData(true))
            {
                double _screenScale; args.Viewport.GetWorldToScreenScale(_point.Location, out _screenScale);
                // The marker size is screenScale^1.2, truncated to an int, divided by 7, then
                // clamped to the range 2 to 14. For example, a scale of 20 gives about 36.4, then
                // 36 / 7 = 5, while a scale of 60 gives about 136, which clamps to 14.
                args.Display.DrawPoint(_point.Location, Rhino.Display.PointStyle.X, Math.Max(Math.Min((int)Math.Pow(_screenScale,1.2) / 7, 14), 2), System.Drawing.Color.Black);

                // The label like "{2,5}" is drawn only above a screen scale of 15. It is offset
                // 0.3 units in negative X and negative Y so it does not sit on the marker.
                if (_screenScale > 15 && this.ShowText)
                    args.Display.Draw2dText("{" + _point.StructuredIndex[0].ToString() + "," + _point.StructuredIndex[1].ToString() + "}", System.Drawing.Color.Black, new Point3d(_point.Location.X-0.3, _point.Location.Y-0.3, _point.Location.Z), true, 12);
            }
        }

        public bool Hidden { get => m_hidden; set => m_hidden = value; }
        public bool IsPreviewCapable => true;
    }
}

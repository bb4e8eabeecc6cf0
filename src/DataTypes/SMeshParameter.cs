/*
 * A Grasshopper persistent parameter for SMesh values that offers no way to set a value by hand.
 * Both prompt methods return invalid, and the custom single-value and multi-value menu items are
 * hidden. Saving, loading and viewport preview all defer to the base class helpers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;

using Rhino;
using Rhino.Geometry;

namespace SuperMesh.DataTypes
{
    public class SMeshParameter : GH_PersistentParam<SMesh>, IGH_PreviewObject
    {
        public List<SMesh> DATA;
        bool m_hidden = false;

        public SMeshParameter() : base(new GH_InstanceDescription("SuperMesh", "SMesh", "A container for SuperMesh objects.", "Params", "Geometry"))
        {
            // Starts DATA as an empty list rather than null.
            this.DATA = new List<SMesh>();
        }
        protected override System.Drawing.Bitmap Icon => Properties.Resources.SMesh_Param_02;

        public override Guid ComponentGuid => new Guid("{f750dedd-db95-48d5-9425-b5da9bf7cf1c}");

        public override GH_Exposure Exposure => GH_Exposure.quinary;

        /// <summary>
        /// Returning invalid ends the "Set multiple" prompt without storing any values.
        /// </summary>
        protected override GH_GetterResult Prompt_Plural(ref List<SMesh> values)
        {
            return GH_GetterResult.invalid;
        }

        /// <summary>
        /// The same applies to the "Set one" prompt.
        /// </summary>
        protected override GH_GetterResult Prompt_Singular(ref SMesh value)
        {

            return GH_GetterResult.invalid;
        }

        /// <summary>
        /// Returns a hidden placeholder item so that no custom single-value entry appears in the
        /// context menu.
        /// </summary>
        protected override ToolStripMenuItem Menu_CustomSingleValueItem()
        {
            ToolStripMenuItem custom = new ToolStripMenuItem();
            custom.Text = "Not available";
            custom.Visible = false;
            return custom;
        }

        /// <summary>
        /// The same hidden placeholder is used for the multi-value entry.
        /// </summary>
        protected override ToolStripMenuItem Menu_CustomMultiValueItem()
        {
            ToolStripMenuItem custom = new ToolStripMenuItem();
            custom.Text = "Not available";
            custom.Visible = false;
            return custom;
        }

        /// <summary>
        /// Write and Read add nothing of their own and rely entirely on the base persistent-data
        /// serialization.
        /// </summary>
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            return base.Write(writer);
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            return base.Read(reader);
        }

        public BoundingBox ClippingBox => Preview_ComputeClippingBox();
        /// <summary>
        /// Shaded and wire previews both use the base helpers, which draw each collected item.
        /// </summary>
        public void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            Preview_DrawMeshes(args);
        }

        public void DrawViewportWires(IGH_PreviewArgs args)
        {
            Preview_DrawWires(args);
        }

        /// <summary>
        /// Backing for the preview toggle that Grasshopper switches on and off.
        /// </summary>
        public bool Hidden { get => m_hidden; set => m_hidden = value; }
        public bool IsPreviewCapable => true;

    }
}

/*
 * Hands out the plug-in's icon bitmaps through one read-only static property per image. Each
 * property calls the single private factory below, so no image data is loaded, cached or shared
 * between reads.
 */
using System.Drawing;

namespace SuperMesh.Properties
{
    // The plug-in's icons. The original images are not in the sources: each is a blank 24x24 placeholder.
    internal static class Resources
    {
        /// <summary>
        /// Builds a new Bitmap on every call, so reading the same property twice gives two separate
        /// objects. The caller holds the only reference to each one, and keeps its GDI+ resources
        /// until it is disposed or collected.
        /// </summary>
        private static Bitmap Blank() => new Bitmap(24, 24);

        /// <summary>
        /// Each property is evaluated on every get rather than stored. Changing Blank resizes or
        /// redraws every icon at once, while giving one icon its own image means changing only its
        /// own line.
        /// </summary>
        internal static Bitmap GetRange => Blank();
        internal static Bitmap Reverse_38 => Blank();
        internal static Bitmap SMesh_BooleanList => Blank();
        internal static Bitmap SMesh_Border => Blank();
        internal static Bitmap SMesh_Clean => Blank();
        internal static Bitmap SMesh_Column => Blank();
        internal static Bitmap SMesh_Create => Blank();
        internal static Bitmap SMesh_Deconstruct => Blank();
        internal static Bitmap SMesh_Edge => Blank();
        internal static Bitmap SMesh_EdgeEdge => Blank();
        internal static Bitmap SMesh_EdgeFace => Blank();
        internal static Bitmap SMesh_EdgeParam_04 => Blank();
        internal static Bitmap SMesh_EdgeVertex => Blank();
        internal static Bitmap SMesh_Face => Blank();
        internal static Bitmap SMesh_FaceEdge => Blank();
        internal static Bitmap SMesh_FaceFace => Blank();
        internal static Bitmap SMesh_FaceVertex => Blank();
        internal static Bitmap SMesh_InvertPattern => Blank();
        internal static Bitmap SMesh_Item => Blank();
        internal static Bitmap SMesh_LoopToTree => Blank();
        internal static Bitmap SMesh_Order_44_44 => Blank();
        internal static Bitmap SMesh_Param_02 => Blank();
        internal static Bitmap SMesh_Pick => Blank();
        internal static Bitmap SMesh_RadialPattern => Blank();
        internal static Bitmap SMesh_Renumber_36 => Blank();
        internal static Bitmap SMesh_Row => Blank();
        internal static Bitmap SMesh_RowShift => Blank();
        internal static Bitmap SMesh_SFaceParam_05 => Blank();
        internal static Bitmap SMesh_SPointParam_03 => Blank();
        internal static Bitmap SMesh_Slide => Blank();
        internal static Bitmap SMesh_Swap_37 => Blank();
        internal static Bitmap SMesh_TreeToLoop => Blank();
        internal static Bitmap SMesh_UV_to_i => Blank();
        internal static Bitmap SMesh_Vertex => Blank();
        internal static Bitmap SMesh_VertexEdge => Blank();
        internal static Bitmap SMesh_VertexFace => Blank();
        internal static Bitmap SMesh_VertexVertex => Blank();
        internal static Bitmap SMesh_i_to_UV => Blank();
        internal static Bitmap Toolbar_40 => Blank();
    }
}

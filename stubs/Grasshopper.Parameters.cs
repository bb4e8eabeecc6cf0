// Stand-in for Grasshopper's standard params, which cannot run here: persistent params of the standard data
// types; the geometric ones and the generic one preview their items (see shared/STANDIN.md).
using System;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Grasshopper.Kernel.Parameters
{
    /// <summary>A persistent param that previews the IGH_PreviewData among its items.</summary>
    public abstract class GH_PersistentGeometryParam<T> : GH_PersistentParam<T>, IGH_PreviewObject where T : class, IGH_Goo
    {
        protected GH_PersistentGeometryParam(string name, string nickname)
            : base(new GH_InstanceDescription(name, nickname, "", "Params", "Geometry")) { }

        /// <summary>
        /// Every stub param reports Guid.Empty, unlike Grasshopper, where each standard param has
        /// its own fixed component GUID.
        /// </summary>
        public override Guid ComponentGuid => Guid.Empty;
        public bool Hidden { get; set; }
        public bool IsPreviewCapable => true;
        public BoundingBox ClippingBox => Preview_ComputeClippingBox();
        public void DrawViewportMeshes(IGH_PreviewArgs args) => Preview_DrawMeshes(args);
        public void DrawViewportWires(IGH_PreviewArgs args) => Preview_DrawWires(args);
    }

    public abstract class GH_PersistentPrimitiveParam<T> : GH_PersistentParam<T> where T : class, IGH_Goo
    {
        protected GH_PersistentPrimitiveParam(string name, string nickname)
            : base(new GH_InstanceDescription(name, nickname, "", "Params", "Primitive")) { }

        public override Guid ComponentGuid => Guid.Empty;
    }

    public class Param_Boolean : GH_PersistentPrimitiveParam<GH_Boolean> { public Param_Boolean() : base("Boolean", "Bool") { } }
    public class Param_Integer : GH_PersistentPrimitiveParam<GH_Integer> { public Param_Integer() : base("Integer", "Int") { } }
    public class Param_Number : GH_PersistentPrimitiveParam<GH_Number> { public Param_Number() : base("Number", "Num") { } }
    public class Param_Interval : GH_PersistentPrimitiveParam<GH_Interval> { public Param_Interval() : base("Domain", "Dom") { } }
    public class Param_Point : GH_PersistentGeometryParam<GH_Point> { public Param_Point() : base("Point", "Pt") { } }
    public class Param_Vector : GH_PersistentGeometryParam<GH_Vector> { public Param_Vector() : base("Vector", "Vec") { } }
    public class Param_Plane : GH_PersistentGeometryParam<GH_Plane> { public Param_Plane() : base("Plane", "Pln") { } }
    public class Param_Line : GH_PersistentGeometryParam<GH_Line> { public Param_Line() : base("Line", "Ln") { } }
    public class Param_Curve : GH_PersistentGeometryParam<GH_Curve> { public Param_Curve() : base("Curve", "Crv") { } }
    public class Param_Mesh : GH_PersistentGeometryParam<GH_Mesh> { public Param_Mesh() : base("Mesh", "M") { } }
    public class Param_Surface : GH_PersistentGeometryParam<GH_Surface> { public Param_Surface() : base("Surface", "Srf") { } }
    public class Param_GenericObject : GH_PersistentGeometryParam<IGH_Goo> { public Param_GenericObject() : base("Generic Data", "Data") { } }
}

// Stand-in for Grasshopper's kernel, which cannot run here: documents that solve their objects sources first,
// params that collect and convert data, components iterated in a plain form of Grasshopper's, runtime messages,
// menus, preview and plug-in loading (see shared/STANDIN.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GH_IO.Serialization;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Display;
using Rhino.Geometry;

namespace Grasshopper
{
    public static class Instances
    {
        public static Kernel.GH_ComponentServer ComponentServer { get; } = new Kernel.GH_ComponentServer();
    }
}

namespace Grasshopper.Documentation
{
    internal static class Namespace { }
}

namespace Grasshopper.Kernel.Special
{
    internal static class Namespace { }
}

namespace Grasshopper.Kernel.Geometry
{
    internal static class Namespace { }
}

namespace Grasshopper.Kernel
{
    public enum GH_ParamAccess { item, list, tree }
    public enum GH_RuntimeMessageLevel { Blank, Remark, Warning, Error }
    public enum GH_ParameterSide { Input, Output }
    public enum GH_GetterResult { success, cancel, accept, invalid }
    public enum GH_ParamData { unknown, @void, local, remote }
    public enum GH_ParamKind { unknown, floating, input, output }
    public enum GH_ParamWireDisplay { @default, faint, hidden }
    public enum GH_LoadingInstruction { Proceed, Abort }

    [Flags]
    public enum GH_Exposure
    {
        hidden = -1, primary = 2, secondary = 4, tertiary = 8, quarternary = 16, quinary = 32,
        senary = 64, septenary = 128, obscure = 65536
    }

    public class GH_ComponentServer
    {
        private readonly Dictionary<string, string> shortNames = new Dictionary<string, string>();
        private readonly Dictionary<string, char> symbols = new Dictionary<string, char>();
        private readonly Dictionary<string, Bitmap> icons = new Dictionary<string, Bitmap>();

        public void AddCategoryShortName(string name, string shortName) => shortNames[name] = shortName;
        public void AddCategorySymbolName(string name, char symbol) => symbols[name] = symbol;
        public void AddCategoryIcon(string name, Bitmap icon) => icons[name] = icon;
        public string GetCategoryShortName(string name) => shortNames.TryGetValue(name, out string s) ? s : null;
        public char GetCategorySymbolName(string name) => symbols.TryGetValue(name, out char c) ? c : '\0';
        public Bitmap GetCategoryIcon(string name) => icons.TryGetValue(name, out Bitmap b) ? b : null;
    }

    public abstract class GH_AssemblyPriority
    {
        public abstract GH_LoadingInstruction PriorityLoad();
    }

    public abstract class GH_AssemblyInfo
    {
        public virtual string Name => null;
        public virtual Bitmap Icon => null;
        public virtual string Description => null;
        public virtual Guid Id => Guid.Empty;
        public virtual string AuthorName => null;
        public virtual string AuthorContact => null;
    }

    public static class GH_Convert
    {
        public static Rectangle ToRectangle(RectangleF rectangle) => Rectangle.Round(rectangle);

        /// <summary>A mesh as bytes: vertex and face counts, then vertices and faces.</summary>
        public static byte[] CommonObjectToByteArray(Mesh mesh)
        {
            // Only vertex positions and face indices are written, so normals are recomputed on
            // read and any other mesh data are lost. Grasshopper's own converter accepts any
            // CommonObject and writes the whole object through Rhino's serialization.
            var stream = new System.IO.MemoryStream();
            var writer = new System.IO.BinaryWriter(stream);
            writer.Write(mesh.Vertices.Count);
            writer.Write(mesh.Faces.Count);
            foreach (Point3f v in mesh.Vertices) { writer.Write(v.X); writer.Write(v.Y); writer.Write(v.Z); }
            foreach (MeshFace f in mesh.Faces) { writer.Write(f.A); writer.Write(f.B); writer.Write(f.C); writer.Write(f.D); }
            return stream.ToArray();
        }

        public static T ByteArrayToCommonObject<T>(byte[] data) where T : Mesh, new()
        {
            var reader = new System.IO.BinaryReader(new System.IO.MemoryStream(data));
            var mesh = new T();
            int vertexCount = reader.ReadInt32(), faceCount = reader.ReadInt32();
            for (int i = 0; i < vertexCount; i++) mesh.Vertices.Add(new Point3f(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()));
            for (int i = 0; i < faceCount; i++) mesh.Faces.AddFace(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32());
            mesh.Normals.ComputeNormals();
            return mesh;
        }
    }

    public interface IGH_InstanceDescription
    {
        string Name { get; set; }
        string NickName { get; set; }
        string Description { get; set; }
        string Category { get; set; }
        string SubCategory { get; set; }
    }

    public class GH_InstanceDescription : IGH_InstanceDescription
    {
        public string Name { get; set; }
        public string NickName { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string SubCategory { get; set; }

        public GH_InstanceDescription(string name, string nickname, string description, string category, string subcategory)
        {
            Name = name; NickName = nickname; Description = description; Category = category; SubCategory = subcategory;
        }
    }

    public interface IGH_DocumentObject : IGH_InstanceDescription
    {
        bool AppendMenuItems(ToolStripDropDown menu);
    }

    public interface IGH_Attributes
    {
        void PerformLayout();
    }

    public abstract class GH_DocumentObject : IGH_DocumentObject
    {
        private readonly IGH_InstanceDescription description;
        internal GH_Document Document;
        protected IGH_Attributes m_attributes;

        protected GH_DocumentObject(IGH_InstanceDescription tag) { description = tag; }

        public string Name { get => description.Name; set => description.Name = value; }
        public string NickName { get => description.NickName; set => description.NickName = value; }
        public string Description { get => description.Description; set => description.Description = value; }
        public string Category { get => description.Category; set => description.Category = value; }
        public string SubCategory { get => description.SubCategory; set => description.SubCategory = value; }

        public abstract Guid ComponentGuid { get; }
        public virtual GH_Exposure Exposure => GH_Exposure.primary;
        protected virtual Bitmap Icon => null;

        public IGH_Attributes Attributes
        {
            get
            {
                if (m_attributes == null) CreateAttributes();
                return m_attributes;
            }
        }

        public virtual void CreateAttributes() { }

        /// <summary>The document this object, or the component owning it, was added to.</summary>
        public virtual GH_Document OnPingDocument() => Document;

        /// <summary>With recompute, an object in a document solves the document again.</summary>
        public virtual void ExpireSolution(bool recompute)
        {
            if (recompute) OnPingDocument()?.NewSolution(false);
        }

        /// <summary>There is no undo here.</summary>
        public void RecordUndoEvent(string undoName) { }

        public virtual bool AppendMenuItems(ToolStripDropDown menu) => true;

        public static ToolStripMenuItem Menu_AppendItem(ToolStripDropDown menu, string text) =>
            Menu_AppendItem(menu, text, null, true, false);

        public static ToolStripMenuItem Menu_AppendItem(ToolStripDropDown menu, string text, EventHandler click, bool enabled, bool @checked)
        {
            var item = new ToolStripMenuItem(text) { Enabled = enabled, Checked = @checked };
            if (click != null) item.Click += click;
            menu?.Items.Add(item);
            return item;
        }

        public virtual bool Write(GH_IWriter writer) => true;
        public virtual bool Read(GH_IReader reader) => true;
    }

    public interface IGH_ActiveObject : IGH_DocumentObject
    {
        void ClearRuntimeMessages();
        IList<string> RuntimeMessages(GH_RuntimeMessageLevel level);
    }

    public abstract class GH_ActiveObject : GH_DocumentObject, IGH_ActiveObject
    {
        private readonly List<(GH_RuntimeMessageLevel level, string text)> messages = new List<(GH_RuntimeMessageLevel, string)>();

        protected GH_ActiveObject(IGH_InstanceDescription tag) : base(tag) { }

        public bool Locked { get; set; }
        public string Message { get; set; }

        public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text) => messages.Add((level, text));
        public void ClearRuntimeMessages() => messages.Clear();
        public IList<string> RuntimeMessages(GH_RuntimeMessageLevel level) =>
            messages.Where(m => m.level == level).Select(m => m.text).ToList();
        public GH_RuntimeMessageLevel RuntimeMessageLevel =>
            messages.Count == 0 ? GH_RuntimeMessageLevel.Blank : messages.Max(m => m.level);

        /// <summary>What a solution of the document does with this object.</summary>
        internal abstract void Solve();
    }

    public interface IGH_StateAwareObject
    {
        string SaveState();
        void LoadState(string state);
    }

    public class GH_Document
    {
        private readonly List<IGH_DocumentObject> objects = new List<IGH_DocumentObject>();
        public IList<IGH_DocumentObject> Objects => objects.AsReadOnly();

        public bool AddObject(IGH_DocumentObject obj, bool update)
        {
            ((GH_DocumentObject)obj).Document = this;
            objects.Add(obj);
            if (update) NewSolution(false);
            return true;
        }

        /// <summary>Solves every object once, the sources of its inputs before it.</summary>
        public void NewSolution(bool expireAllObjects)
        {
            // expireAllObjects is ignored and every object is solved again on each call, unlike
            // Grasshopper, which re-solves only expired objects when the argument is false.
            var solved = new HashSet<IGH_DocumentObject>();
            foreach (IGH_DocumentObject obj in objects) Solve(obj, solved);
        }

        private static void Solve(IGH_DocumentObject obj, HashSet<IGH_DocumentObject> solved)
        {
            if (!solved.Add(obj)) return;
            IEnumerable<IGH_Param> inputs = obj is GH_Component component ? component.Params.Input : new[] { (IGH_Param)obj };
            foreach (IGH_Param source in inputs.SelectMany(p => p.Sources))
                Solve(((IParamInternals)source).TopLevelObject, solved);
            ((GH_ActiveObject)obj).Solve();
        }
    }

    // ----- preview -----

    public interface IGH_PreviewArgs
    {
        DisplayPipeline Display { get; }
        /// <summary>The viewport in which the current preview is drawn.</summary>
        RhinoViewport Viewport { get; }
    }

    public interface IGH_PreviewObject
    {
        bool Hidden { get; set; }
        bool IsPreviewCapable { get; }
        BoundingBox ClippingBox { get; }
        void DrawViewportMeshes(IGH_PreviewArgs args);
        void DrawViewportWires(IGH_PreviewArgs args);
    }

    public interface IGH_PreviewData
    {
        BoundingBox ClippingBox { get; }
        void DrawViewportMeshes(GH_PreviewMeshArgs args);
        void DrawViewportWires(GH_PreviewWireArgs args);
    }

    public class GH_PreviewMeshArgs
    {
        public DisplayPipeline Pipeline { get; }
        public GH_PreviewMeshArgs(DisplayPipeline pipeline) { Pipeline = pipeline; }
    }

    public class GH_PreviewWireArgs
    {
        public DisplayPipeline Pipeline { get; }
        /// <summary>The viewport in which the current preview is drawn.</summary>
        public RhinoViewport Viewport { get; }
        public GH_PreviewWireArgs(DisplayPipeline pipeline, RhinoViewport viewport) { Pipeline = pipeline; Viewport = viewport; }
    }

    // ----- params -----

    public interface IGH_Param : IGH_ActiveObject
    {
        GH_ParamAccess Access { get; set; }
        bool Optional { get; set; }
        IList<IGH_Param> Sources { get; }
        int SourceCount { get; }
        void AddSource(IGH_Param source);
        IGH_Structure VolatileData { get; }
        int VolatileDataCount { get; }
        void ClearData();
        void AddVolatileData(GH_Path path, int index, object data);
    }

    /// <summary>What the document, components and data access do with a param, whatever its type.</summary>
    internal interface IParamInternals
    {
        GH_Component OwnerComponent { get; set; }
        IGH_DocumentObject TopLevelObject { get; }
        void CollectData();
        void AppendVolatile(GH_Path path, object item);
        void MergeVolatile(IGH_Structure tree);
    }

    public abstract class GH_Param<T> : GH_ActiveObject, IGH_Param, IParamInternals where T : class, IGH_Goo
    {
        protected GH_Structure<T> m_data = new GH_Structure<T>();
        private readonly List<IGH_Param> sources = new List<IGH_Param>();

        protected GH_Param(IGH_InstanceDescription tag) : base(tag) { }

        public GH_ParamAccess Access { get; set; }
        public bool Optional { get; set; }
        public virtual GH_ParamKind Kind => OwnerComponent == null ? GH_ParamKind.floating
            : OwnerComponent.Params.Input.Contains(this) ? GH_ParamKind.input : GH_ParamKind.output;
        public virtual GH_ParamData DataType => SourceCount > 0 ? GH_ParamData.remote : GH_ParamData.local;
        public GH_ParamWireDisplay WireDisplay { get; set; }

        public IList<IGH_Param> Sources => sources.AsReadOnly();
        public int SourceCount => sources.Count;
        public void AddSource(IGH_Param source) => sources.Add(source);

        public GH_Structure<T> VolatileData => m_data;
        IGH_Structure IGH_Param.VolatileData => m_data;
        public int VolatileDataCount => m_data.DataCount;

        public void ClearData() => m_data.Clear();

        public void AddVolatileData(GH_Path path, int index, object data)
        {
            if (TryConvert(data, out T item)) m_data.Insert(item, path, index);
        }

        public override GH_Document OnPingDocument() => OwnerComponent?.OnPingDocument() ?? base.OnPingDocument();

        /// <summary>Collects from the sources in order, or else through CollectVolatileData_Custom.</summary>
        void IParamInternals.CollectData()
        {
            ClearRuntimeMessages();
            m_data.Clear();
            if (SourceCount == 0) CollectVolatileData_Custom();
            foreach (IGH_Param source in sources) MergeVolatile(source.VolatileData);
            OnVolatileDataCollected();
        }

        protected virtual void CollectVolatileData_Custom() { }
        protected virtual void OnVolatileDataCollected() { }

        internal override void Solve() => ((IParamInternals)this).CollectData();

        /// <summary>An item becomes a T when it is one, a new T's CastFrom takes it, or its CastTo gives one.</summary>
        internal bool TryConvert(object item, out T converted)
        {
            converted = item as T;
            if (converted != null || item == null) return item != null;
            if (!typeof(T).IsAbstract && !typeof(T).IsInterface)
            {
                var fresh = (T)Activator.CreateInstance(typeof(T));
                if (fresh.CastFrom(item)) { converted = fresh; return true; }
            }
            return item is IGH_Goo goo && goo.CastTo(ref converted) && converted != null;
        }

        private void AppendVolatile(GH_Path path, object item)
        {
            if (item == null) m_data.Append(null, path);
            else if (TryConvert(item, out T converted)) m_data.Append(converted, path);
            else AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Data conversion failed from {item.GetType().Name} to {typeof(T).Name}");
        }

        GH_Component IParamInternals.OwnerComponent { get => OwnerComponent; set => OwnerComponent = value; }
        internal GH_Component OwnerComponent;
        IGH_DocumentObject IParamInternals.TopLevelObject => (IGH_DocumentObject)OwnerComponent ?? this;
        void IParamInternals.AppendVolatile(GH_Path path, object item) => AppendVolatile(path, item);
        void IParamInternals.MergeVolatile(IGH_Structure tree) => MergeVolatile(tree);

        /// <summary>Appends each branch of a tree at its path, converting its items.</summary>
        private void MergeVolatile(IGH_Structure tree)
        {
            for (int b = 0; b < tree.PathCount; b++)
            {
                GH_Path path = tree.Paths[b];
                m_data.AppendRange(new T[0], path);
                foreach (object item in tree.get_Branch(b)) AppendVolatile(path, item);
            }
        }

        // ----- preview of the items -----

        protected BoundingBox Preview_ComputeClippingBox()
        {
            var box = BoundingBox.Empty;
            foreach (IGH_PreviewData item in m_data.AllData(true).OfType<IGH_PreviewData>()) box.Union(item.ClippingBox);
            return box;
        }

        protected void Preview_DrawMeshes(IGH_PreviewArgs args)
        {
            foreach (IGH_PreviewData item in m_data.AllData(true).OfType<IGH_PreviewData>())
                item.DrawViewportMeshes(new GH_PreviewMeshArgs(args.Display));
        }

        protected void Preview_DrawWires(IGH_PreviewArgs args)
        {
            foreach (IGH_PreviewData item in m_data.AllData(true).OfType<IGH_PreviewData>())
                item.DrawViewportWires(new GH_PreviewWireArgs(args.Display, args.Viewport));
        }
    }

    public abstract class GH_PersistentParam<T> : GH_Param<T> where T : class, IGH_Goo
    {
        protected GH_PersistentParam(IGH_InstanceDescription tag) : base(tag) { }

        public GH_Structure<T> PersistentData { get; } = new GH_Structure<T>();

        /// <summary>Takes values, or arrays of values, into the persistent data's branch {0}.</summary>
        public bool SetPersistentData(params object[] values)
        {
            PersistentData.Clear();
            foreach (object value in values)
                foreach (object item in value is Array array ? array.Cast<object>() : new[] { value })
                    if (TryConvert(item, out T converted)) PersistentData.Append(converted, new GH_Path(0));
            return true;
        }

        protected override void CollectVolatileData_Custom()
        {
            for (int b = 0; b < PersistentData.PathCount; b++)
                m_data.AppendRange(PersistentData.get_Branch(b), PersistentData.get_Path(b));
        }

        protected virtual GH_GetterResult Prompt_Singular(ref T value) => GH_GetterResult.cancel;
        protected virtual GH_GetterResult Prompt_Plural(ref List<T> values) => GH_GetterResult.cancel;

        protected virtual ToolStripMenuItem Menu_CustomSingleValueItem() => new ToolStripMenuItem("Set one " + Name);
        protected virtual ToolStripMenuItem Menu_CustomMultiValueItem() => new ToolStripMenuItem("Set multiple " + Name);

        public override bool AppendMenuItems(ToolStripDropDown menu)
        {
            menu.Items.Add(Menu_CustomSingleValueItem());
            menu.Items.Add(Menu_CustomMultiValueItem());
            return true;
        }
    }

    // ----- components -----

    public interface IGH_DataAccess
    {
        bool GetData<T>(int index, ref T destination);
        bool GetDataList<T>(int index, List<T> list);
        bool GetDataTree<T>(int index, out GH_Structure<T> tree) where T : IGH_Goo;
        bool SetData(int paramIndex, object data);
        bool SetDataList(int paramIndex, IEnumerable data);
        bool SetDataTree(int paramIndex, IGH_Structure tree);
    }

    public interface IGH_VariableParameterComponent
    {
        bool CanInsertParameter(GH_ParameterSide side, int index);
        bool CanRemoveParameter(GH_ParameterSide side, int index);
        IGH_Param CreateParameter(GH_ParameterSide side, int index);
        bool DestroyParameter(GH_ParameterSide side, int index);
        void VariableParameterMaintenance();
    }

    public class GH_ComponentParamServer
    {
        private readonly GH_Component owner;
        internal GH_ComponentParamServer(GH_Component owner) { this.owner = owner; }

        public List<IGH_Param> Input { get; } = new List<IGH_Param>();
        public List<IGH_Param> Output { get; } = new List<IGH_Param>();

        public bool RegisterInputParam(IGH_Param param, int index)
        {
            ((IParamInternals)param).OwnerComponent = owner;
            Input.Insert(index, param);
            return true;
        }

        public bool RegisterOutputParam(IGH_Param param)
        {
            ((IParamInternals)param).OwnerComponent = owner;
            Output.Add(param);
            return true;
        }

        public void OnParametersChanged() { }
    }

    public abstract class GH_Component : GH_ActiveObject, IGH_PreviewObject
    {
        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
            : base(new GH_InstanceDescription(name, nickname, description, category, subCategory))
        {
            Params = new GH_ComponentParamServer(this);
            RegisterInputParams(new GH_InputParamManager(this));
            RegisterOutputParams(new GH_OutputParamManager(this));
        }

        public GH_ComponentParamServer Params { get; }

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);
        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
        protected abstract void SolveInstance(IGH_DataAccess DA);

        protected virtual void AppendAdditionalComponentMenuItems(ToolStripDropDown menu) { }

        public override bool AppendMenuItems(ToolStripDropDown menu)
        {
            AppendAdditionalComponentMenuItems(menu);
            return true;
        }

        // ----- preview -----

        public bool Hidden { get; set; }
        public virtual bool IsPreviewCapable => true;
        public virtual BoundingBox ClippingBox
        {
            get
            {
                var box = BoundingBox.Empty;
                foreach (IGH_PreviewObject p in Params.Output.OfType<IGH_PreviewObject>()) box.Union(p.ClippingBox);
                return box;
            }
        }

        public virtual void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            foreach (IGH_PreviewObject p in Params.Output.OfType<IGH_PreviewObject>().Where(p => !p.Hidden)) p.DrawViewportMeshes(args);
        }

        public virtual void DrawViewportWires(IGH_PreviewArgs args)
        {
            foreach (IGH_PreviewObject p in Params.Output.OfType<IGH_PreviewObject>().Where(p => !p.Hidden)) p.DrawViewportWires(args);
        }

        // ----- solving -----

        internal override void Solve()
        {
            ClearRuntimeMessages();
            foreach (IGH_Param input in Params.Input) ((IParamInternals)input).CollectData();
            foreach (IGH_Param output in Params.Output) output.ClearData();

            IGH_Param missing = Params.Input.FirstOrDefault(p => !p.Optional && p.VolatileDataCount == 0);
            if (missing != null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Input parameter {missing.NickName} failed to collect data");
                return;
            }

            var access = new DataAccess(this);
            List<IGH_Param> driving = Params.Input.Where(p => p.Access != GH_ParamAccess.tree).ToList();
            IGH_Param driver = driving.OrderByDescending(p => p.VolatileData.PathCount).FirstOrDefault();
            int branchCount = driver == null ? 1 : Math.Max(1, driver.VolatileData.PathCount);
            for (int b = 0; b < branchCount; b++)
            {
                access.Branch = b;
                access.Path = driver != null && driver.VolatileData.PathCount > b ? driver.VolatileData.Paths[b] : new GH_Path(0);
                int itemCount = 1;
                foreach (IGH_Param p in driving.Where(p => p.Access == GH_ParamAccess.item))
                    itemCount = Math.Max(itemCount, access.BranchOf(p).Count);
                for (int i = 0; i < itemCount; i++)
                {
                    access.Item = i;
                    try { SolveInstance(access); }
                    catch (Exception e) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, e.Message); }
                }
            }
        }

        /// <summary>A plain form of Grasshopper's iteration: the current branch, its path and the current item.</summary>
        private class DataAccess : IGH_DataAccess
        {
            private readonly GH_Component component;
            public int Branch, Item;
            public GH_Path Path;
            public DataAccess(GH_Component component) { this.component = component; }

            public List<object> BranchOf(IGH_Param param)
            {
                int count = param.VolatileData.PathCount;
                return count == 0 ? new List<object>() : param.VolatileData.get_Branch(Math.Min(Branch, count - 1)).Cast<object>().ToList();
            }

            private static bool Convert<T>(object item, out T result)
            {
                result = default(T);
                if (item is T t) { result = t; return true; }
                return item is IGH_Goo goo && goo.CastTo(ref result);
            }

            public bool GetData<T>(int index, ref T destination)
            {
                List<object> branch = BranchOf(component.Params.Input[index]);
                if (branch.Count == 0) return false;
                object item = branch[Math.Min(Item, branch.Count - 1)];
                if (!Convert(item, out T value)) return false;
                destination = value;
                return true;
            }

            public bool GetDataList<T>(int index, List<T> list)
            {
                List<object> branch = BranchOf(component.Params.Input[index]);
                foreach (object item in branch)
                    if (Convert(item, out T value)) list.Add(value);
                return branch.Count > 0;
            }

            public bool GetDataTree<T>(int index, out GH_Structure<T> tree) where T : IGH_Goo
            {
                IGH_Param param = component.Params.Input[index];
                tree = new GH_Structure<T>();
                for (int b = 0; b < param.VolatileData.PathCount; b++)
                {
                    GH_Path path = param.VolatileData.Paths[b];
                    tree.AppendRange(new T[0], path);
                    foreach (object item in param.VolatileData.get_Branch(b))
                        if (Convert(item, out T value)) tree.Append(value, path);
                }
                return true;
            }

            public bool SetData(int paramIndex, object data)
            {
                ((IParamInternals)component.Params.Output[paramIndex]).AppendVolatile(Path, data);
                return true;
            }

            public bool SetDataList(int paramIndex, IEnumerable data)
            {
                var param = (IParamInternals)component.Params.Output[paramIndex];
                param.MergeVolatile(EmptyAt(Path));
                foreach (object item in data) param.AppendVolatile(Path, item);
                return true;
            }

            public bool SetDataTree(int paramIndex, IGH_Structure tree)
            {
                ((IParamInternals)component.Params.Output[paramIndex]).MergeVolatile(tree);
                return true;
            }

            private static IGH_Structure EmptyAt(GH_Path path)
            {
                var tree = new GH_Structure<IGH_Goo>();
                tree.AppendRange(new IGH_Goo[0], path);
                return tree;
            }
        }

        // ----- param managers -----

        public abstract class GH_ParamManager
        {
            protected readonly GH_Component Owner;
            protected GH_ParamManager(GH_Component owner) { Owner = owner; }
            protected abstract void Register(IGH_Param param);

            /// <summary>
            /// This returns nothing, while Grasshopper's AddParameter and the typed Add…Parameter
            /// methods return the index of the new param.
            /// </summary>
            public void AddParameter(IGH_Param param, string name, string nickname, string description, GH_ParamAccess access)
            {
                param.Name = name; param.NickName = nickname; param.Description = description; param.Access = access;
                Register(param);
            }

            /// <summary>Adds a standard param whose persistent data are the defaults, values or arrays of values.</summary>
            private void Add<T>(GH_PersistentParam<T> param, string name, string nickname, string description, GH_ParamAccess access, params object[] defaults) where T : class, IGH_Goo
            {
                AddParameter(param, name, nickname, description, access);
                param.SetPersistentData(defaults);
            }

            public void AddSurfaceParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Parameters.Param_Surface(), name, nickname, description, access);
            public void AddMeshParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Parameters.Param_Mesh(), name, nickname, description, access);
            public void AddPointParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Parameters.Param_Point(), name, nickname, description, access);
            public void AddLineParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Parameters.Param_Line(), name, nickname, description, access);
            public void AddPlaneParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Parameters.Param_Plane(), name, nickname, description, access);
            public void AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Parameters.Param_GenericObject(), name, nickname, description, access);
            public void AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access, params int[] defaults) => Add(new Parameters.Param_Integer(), name, nickname, description, access, defaults);
            public void AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access, params double[] defaults) => Add(new Parameters.Param_Number(), name, nickname, description, access, defaults);
            public void AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access, params bool[] defaults) => Add(new Parameters.Param_Boolean(), name, nickname, description, access, defaults);
            public void AddIntervalParameter(string name, string nickname, string description, GH_ParamAccess access, Interval @default) => Add(new Parameters.Param_Interval(), name, nickname, description, access, @default);
        }

        public class GH_InputParamManager : GH_ParamManager
        {
            public GH_InputParamManager(GH_Component owner) : base(owner) { }
            protected override void Register(IGH_Param param) => Owner.Params.RegisterInputParam(param, Owner.Params.Input.Count);
        }

        public class GH_OutputParamManager : GH_ParamManager
        {
            public GH_OutputParamManager(GH_Component owner) : base(owner) { }
            protected override void Register(IGH_Param param) => Owner.Params.RegisterOutputParam(param);
        }
    }
}

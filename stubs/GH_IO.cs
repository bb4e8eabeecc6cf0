// Stand-in for GH_IO, Grasshopper's file format library, which cannot run here: an in-memory chunk of named,
// indexed values with the Set/Get/TryGet members SuperMesh calls (see shared/STANDIN.md).
using System.Collections.Generic;

namespace GH_IO
{
    internal static class Namespace { }
}

namespace GH_IO.Types
{
    public struct GH_Point3D
    {
        public double x, y, z;
        public GH_Point3D(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }
    }
}

namespace GH_IO.Serialization
{
    using GH_IO.Types;

    public interface GH_IWriter
    {
        void SetBoolean(string itemName, bool itemValue);
        void SetBoolean(string itemName, int itemIndex, bool itemValue);
        void SetInt32(string itemName, int itemValue);
        void SetString(string itemName, string itemValue);
        void SetByteArray(string itemName, byte[] itemValue);
        void SetPoint3D(string itemName, int itemIndex, GH_Point3D itemValue);
    }

    public interface GH_IReader
    {
        bool GetBoolean(string itemName);
        bool GetBoolean(string itemName, int itemIndex);
        int GetInt32(string itemName);
        string GetString(string itemName);
        byte[] GetByteArray(string itemName);
        bool TryGetInt32(string itemName, ref int value);
        bool TryGetPoint3D(string itemName, int itemIndex, ref GH_Point3D value);
    }

    /// <summary>An in-memory chunk: values keyed by name and index.</summary>
    public class GH_LooseChunk : GH_IWriter, GH_IReader
    {
        private readonly Dictionary<(string, int), object> items = new Dictionary<(string, int), object>();

        public string Name { get; }
        public GH_LooseChunk(string name) { Name = name; }

        private void Set(string name, int index, object value) => items[(name, index)] = value;

        private T Get<T>(string name, int index)
        {
            if (!items.TryGetValue((name, index), out object value))
                throw new KeyNotFoundException($"No item '{name}' ({index}) in chunk '{Name}'.");
            return (T)value;
        }

        private bool TryGet<T>(string name, int index, ref T value)
        {
            if (!items.TryGetValue((name, index), out object found) || !(found is T)) return false;
            value = (T)found;
            return true;
        }

        public void SetBoolean(string itemName, bool itemValue) => Set(itemName, 0, itemValue);
        public void SetBoolean(string itemName, int itemIndex, bool itemValue) => Set(itemName, itemIndex, itemValue);
        public void SetInt32(string itemName, int itemValue) => Set(itemName, 0, itemValue);
        public void SetString(string itemName, string itemValue) => Set(itemName, 0, itemValue);
        public void SetByteArray(string itemName, byte[] itemValue) => Set(itemName, 0, itemValue);
        public void SetPoint3D(string itemName, int itemIndex, GH_Point3D itemValue) => Set(itemName, itemIndex, itemValue);

        public bool GetBoolean(string itemName) => Get<bool>(itemName, 0);
        public bool GetBoolean(string itemName, int itemIndex) => Get<bool>(itemName, itemIndex);
        public int GetInt32(string itemName) => Get<int>(itemName, 0);
        public string GetString(string itemName) => Get<string>(itemName, 0);
        public byte[] GetByteArray(string itemName) => Get<byte[]>(itemName, 0);
        public bool TryGetInt32(string itemName, ref int value) => TryGet(itemName, 0, ref value);
        public bool TryGetPoint3D(string itemName, int itemIndex, ref GH_Point3D value) => TryGet(itemName, itemIndex, ref value);
    }
}

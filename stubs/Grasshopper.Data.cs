// Stand-in for Grasshopper's data trees, which cannot run here: paths and structures whose branches are kept
// sorted by path, as Grasshopper keeps them (see shared/STANDIN.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Data
{
    public class GH_Path : IComparable<GH_Path>
    {
        public int[] Indices { get; }
        public GH_Path(params int[] indices) { Indices = (int[])indices.Clone(); }
        public GH_Path(GH_Path other) : this(other.Indices) { }
        public int Length => Indices.Length;
        public int this[int index] => Indices[index];

        public int CompareTo(GH_Path other)
        {
            for (int i = 0; i < Math.Min(Length, other.Length); i++)
                if (Indices[i] != other.Indices[i]) return Indices[i].CompareTo(other.Indices[i]);
            return Length.CompareTo(other.Length);
        }

        public override bool Equals(object obj) => obj is GH_Path other && CompareTo(other) == 0;
        public override int GetHashCode() => Indices.Aggregate(17, (hash, i) => hash * 31 + i);
        public override string ToString() => "{" + string.Join(";", Indices) + "}";
    }

    /// <summary>A data tree whatever its item type.</summary>
    public interface IGH_Structure
    {
        IList<GH_Path> Paths { get; }
        int PathCount { get; }
        int DataCount { get; }
        IEnumerable<IGH_Goo> AllData(bool skipNulls);
        IList get_Branch(int index);
    }

    public class GH_Structure<T> : IGH_Structure where T : IGH_Goo
    {
        private readonly List<GH_Path> paths = new List<GH_Path>();
        private readonly List<List<T>> branches = new List<List<T>>();

        public IList<GH_Path> Paths => paths.AsReadOnly();
        public IList<List<T>> Branches => branches.AsReadOnly();
        public int PathCount => paths.Count;
        public int DataCount => branches.Sum(b => b.Count);
        public bool IsEmpty => DataCount == 0;

        public GH_Path get_Path(int index) => paths[index];
        public List<T> get_Branch(int index) => branches[index];
        IList IGH_Structure.get_Branch(int index) => branches[index];
        public List<T> get_Branch(GH_Path path)
        {
            int i = paths.BinarySearch(path);
            return i >= 0 ? branches[i] : null;
        }

        /// <summary>The branch at a path, created in sorted place when missing.</summary>
        private List<T> EnsureBranch(GH_Path path)
        {
            int i = paths.BinarySearch(path);
            if (i >= 0) return branches[i];
            paths.Insert(~i, new GH_Path(path));
            branches.Insert(~i, new List<T>());
            return branches[~i];
        }

        public void Append(T data, GH_Path path) => EnsureBranch(path).Add(data);
        public void AppendRange(IEnumerable<T> data, GH_Path path) => EnsureBranch(path).AddRange(data);

        public void Insert(T data, GH_Path path, int index)
        {
            List<T> branch = EnsureBranch(path);
            while (branch.Count <= index) branch.Add(default(T));
            branch[index] = data;
        }

        public void Clear()
        {
            paths.Clear();
            branches.Clear();
        }

        public IEnumerable<T> AllData(bool skipNulls) => branches.SelectMany(b => b).Where(x => !skipNulls || x != null);
        IEnumerable<IGH_Goo> IGH_Structure.AllData(bool skipNulls) => AllData(skipNulls).Cast<IGH_Goo>();

        /// <summary>The last of the longest paths.</summary>
        public int LongestPathIndex()
        {
            int found = -1;
            for (int i = 0; i < paths.Count; i++)
                if (found < 0 || paths[i].Length >= paths[found].Length) found = i;
            return found;
        }

        /// <summary>The first of the shortest paths.</summary>
        public int ShortestPathIndex()
        {
            int found = -1;
            for (int i = 0; i < paths.Count; i++)
                if (found < 0 || paths[i].Length < paths[found].Length) found = i;
            return found;
        }
    }
}

/*
 * Provides helpers that rebuild Grasshopper data trees of SuperMesh elements. CleanTree and
 * StructureByTreeBranch work from each item's position in the input tree, while StructureByUVIndex
 * uses each element's own structured index. Both of the latter pass a grid size and a coordinate
 * pair to MathUtils.MatrixToLoopTransform, and use its two results as the output branch and the
 * position within that branch. GetLoopCoordinates, GetElementParent and GetElementIndex dispatch
 * on the exact runtime type SPoint, SEdge or SFace, and return defaults for anything else.
 */
namespace SuperMesh
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Rhino;
    using Rhino.DocObjects;
    using Rhino.Geometry;
    using Rhino.Display;
    using Rhino.Collections;
    using Grasshopper;
    using Grasshopper.Kernel;
    using Grasshopper.Kernel.Types;
    using Grasshopper.Kernel.Data;
    using GH_IO;
    using GH_IO.Serialization;
    using SuperMesh.Enumerations;

    public static class TreeUtils
    {
        /// <summary>
        /// Gives each input branch the path {i} from its position and copies only its non-null
        /// items. A branch with no non-null item creates no path, which leaves a gap such as {0}
        /// followed by {2}.
        /// </summary>
        public static GH_Structure<IGH_Goo> CleanTree(GH_Structure<IGH_Goo> data)
        {
            GH_Structure<IGH_Goo> cleanTree = new GH_Structure<IGH_Goo>();

            for (int i = 0; i < data.Branches.Count; i++)
            {
                GH_Path path = new GH_Path(i);
                List<IGH_Goo> branchData = data.Branches[i];

                for (int j = 0; j < branchData.Count; j++)
                {
                    if (branchData[j] != null)
                        cleanTree.Append(branchData[j], path);
                }
            }

            return cleanTree;
        }

        public static GH_Structure<IGH_Goo> StructureByTreeBranch(GH_Structure<IGH_Goo> data)
        {
            GH_Structure<IGH_Goo> branchTree = new GH_Structure<IGH_Goo>();

            for (int i = 0; i < data.Branches.Count; i++)
            {
                List<IGH_Goo> branchData = data.Branches[i];

                for (int j = 0; j < branchData.Count; j++)
                {
                    if (branchData[j] != null)
                    {
                        // The grid size is this branch's own length by the branch count, and the
                        // item's position j and the branch position i serve as coordinates.
                        int[] loopCoords = MathUtils.MatrixToLoopTransform(branchData.Count, data.Branches.Count, new int[] { j, i });
                        branchTree.Insert(branchData[j], new GH_Path(loopCoords[0]), loopCoords[1]);
                    }
                }
            }

            return branchTree;
        }

        public static GH_Structure<IGH_Goo> StructureByUVIndex(GH_Structure<IGH_Goo> data)
        {
            GH_Structure<IGH_Goo> uvTree = new GH_Structure<IGH_Goo>();

            // The parent mesh is taken from the first non-null item, and its counts are used for
            // every item, so the input needs at least one non-null item.
            SMesh sm = GetElementParent(data.AllData(true).First());

            foreach (IGH_Goo item in data.AllData(true))
            {
                if (item != null)
                {
                    int[] loopCoords = GetLoopCoordinates(sm, item);
                    uvTree.Insert(item, new GH_Path(loopCoords[0]), loopCoords[1]);
                }
            }

            return uvTree;
        }

        /// <summary>
        /// Picks the grid size from the element kind. Points use vertex counts, while faces and
        /// diagonal edges use face counts. U edges use the face count in U with the vertex count in
        /// V, and V edges use the reverse. Other types or edge directions give {0, 0}.
        /// </summary>
        public static int[] GetLoopCoordinates(SMesh sm, object item)
        {
            if (item.GetType() == typeof(SPoint))
            {
                return MathUtils.MatrixToLoopTransform(sm.UCount_Vertices, sm.VCount_Vertices, (item as SPoint).StructuredIndex);
            }
            else if (item.GetType() == typeof(SFace))
            {
                return MathUtils.MatrixToLoopTransform(sm.UCount_Faces, sm.VCount_Faces, (item as SFace).StructuredIndex);
            }
            else if (item.GetType() == typeof(SEdge))
            {
                SEdge edge = item as SEdge;
                if (edge.Direction == EdgeTypes.UEdge)
                {
                    return MathUtils.MatrixToLoopTransform(sm.UCount_Faces, sm.VCount_Vertices, edge.StructuredIndex);
                }
                else if (edge.Direction == EdgeTypes.VEdge)
                {
                    return MathUtils.MatrixToLoopTransform(sm.UCount_Vertices, sm.VCount_Faces, edge.StructuredIndex);
                }
                else if (edge.Direction == EdgeTypes.DiagonalA || edge.Direction == EdgeTypes.DiagonalB)
                {
                    return MathUtils.MatrixToLoopTransform(sm.UCount_Faces, sm.VCount_Faces, edge.StructuredIndex);
                }
            }

            return new int[2];
        }

        /// <summary>
        /// Because the type checks are exact, subclasses of these elements get a new empty SMesh,
        /// as does any other object.
        /// </summary>
        public static SMesh GetElementParent(object item)
        {
            if (item.GetType() == typeof(SPoint))
            {
                SPoint spt = item as SPoint;
                return spt.BelongsTo;
            }
            else if (item.GetType() == typeof(SEdge))
            {
                SEdge sedge = item as SEdge;
                return sedge.BelongsTo;
            }
            else if (item.GetType() == typeof(SFace))
            {
                SFace sface = item as SFace;
                return sface.BelongsTo;
            }
            else
                return new SMesh();
        }

        /// <summary>
        /// Returns {0, 0} for objects of any other type.
        /// </summary>
        public static int[] GetElementIndex(object item)
        {
            if (item.GetType() == typeof(SPoint))
            {
                SPoint pt = item as SPoint;
                return pt.StructuredIndex;
            }
            else if (item.GetType() == typeof(SEdge))
            {
                SEdge ed = item as SEdge;
                return ed.StructuredIndex;
            }
            else if (item.GetType() == typeof(SFace))
            {
                SFace f = item as SFace;
                return f.StructuredIndex;
            }
            else
                return new int[2];
        }
    }
}

/*
 * Grasshopper component that takes a list of SEdges and outputs two lists of SPoints, PtA and PtB.
 * For each non-null edge, PtA gets the SPoint that GetVertex returns for Point1 and PtB gets the
 * one it returns for Point2. Grasshopper calls the two Register methods once to build the
 * parameters. It then calls SolveInstance on each solution, which fills both outputs together.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using SuperMesh;
using SuperMesh.DataTypes;

namespace SuperMesh
{
    public class EdgeVertices : GH_Component
    {
        /// <summary>
        /// The base arguments are name, nickname, description, category tab and subcategory panel.
        /// </summary>
        public EdgeVertices()
            : base("SuperEdge Neighbors [SPoints]", "SEdge Points", "Retrieves a SuperEdge's Two (2) SPoints.", "SuperMesh", "06-Edge Tools")
        {
            this.Hidden = true;
        }

        public override GH_Exposure Exposure { get { return GH_Exposure.quarternary; } }
        public override bool IsPreviewCapable { get { return false; } }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new DataTypes.SEdgeParameter(), "SuperEdges", "SEdges", "The SuperEdge(s) to deconstruct.", GH_ParamAccess.list);

            // The cast succeeds because the parameter just added at index 0 is an SEdgeParameter.
            SEdgeParameter E1 = (SEdgeParameter)Params.Input[0];
            E1.Hidden = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new DataTypes.SPointParameter(), "Start Point", "PtA", "The StartPoint of the SuperEdge.", GH_ParamAccess.list);
            pManager.AddParameter(new DataTypes.SPointParameter(), "End Point", "PtB", "The EndPoint of the SuperEdge.", GH_ParamAccess.list);

            for (int i = 0; i < Params.Output.Count; i++)
            {
                SPointParameter para = (SPointParameter)Params.Output[i];
                para.Hidden = true;
            }
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            this.Hidden = true;

            List<SEdge> E = new List<SEdge>();
            List<GH_Line> edges = new List<GH_Line>();

            List<SPoint> StartPoints = new List<SPoint>();
            List<SPoint> EndPoints = new List<SPoint>();

            // If the input holds no data, E stays empty and both outputs are set to empty lists.
            DA.GetDataList(0, E);
            foreach (SEdge edge in E)
            {
                // Null entries are skipped with no placeholder, so PtA and PtB keep equal lengths
                // and item i of each comes from the same edge. After a null, that index no longer
                // matches the input position.
                if (edge != null)
                {
                    edges.Add(new GH_Line(edge.Geometry));

                    StartPoints.Add(edge.GetVertex(edge.Point1));
                    EndPoints.Add(edge.GetVertex(edge.Point2));
                }
            }

            DA.SetDataList(0, StartPoints);
            DA.SetDataList(1, EndPoints);

        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.SMesh_EdgeVertex;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{3419a44e-8245-4d7a-9d2c-b22656860e5d}"); }
        }
    }
}

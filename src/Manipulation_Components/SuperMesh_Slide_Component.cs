/*
 * Produces a copy of the input SMesh in which each vertex is moved from its initial location along
 * its own U or V axis, creating bands of different face sizes. The displacement comes from the
 * value pattern inputs (index 3 onward): the vertex's row across the slide axis picks the input,
 * and its position along the axis picks the value, both cycling by modulo. The axis comes from
 * input 1 or, when that input is unwired, from the context menu, which writes the choice into the
 * input's volatile data and is saved with the document. Pattern inputs are added or removed
 * through the variable parameter interface.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using SuperMesh.Properties;
using Rhino;
using Rhino.Geometry;
using Grasshopper.Kernel.Parameters;
using System.Drawing;
using Grasshopper.Kernel.Types;
using SuperMesh.DataTypes;
using Grasshopper;
using Grasshopper.Kernel.Special;

namespace SuperMesh.Manipulation_Components
{
    public class SuperMeshSlide : GH_Component, IGH_VariableParameterComponent
    {
        /// <summary>
        /// Initializes a new instance of the SuperMeshSlide class.
        /// </summary>
        public SuperMeshSlide()
            : base("SuperMesh Slide", "Slide",
                "Uniformly moves the vertices of an SMesh in alternating patterns on either U or V axis. The result is a SuperMesh with alternating face sizes, resembling a plaid/tartan pattern.",
                "SuperMesh", "02-Modify")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddParameter(new SMeshParameter(), "SuperMesh", "SMesh", "The Super Mesh to manipulate.", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Slide Axis", "Axis", "The direction in which to slide the SMesh Edges. Set 0 for the U Axis, or 1 for the V Axis,  or Right-Click and set the value from the menu", GH_ParamAccess.item);
            // Optional, so that SolveInstance can fall back to the axis chosen in the menu or read
            // from the file.
            Params.Input[1].Optional = true;
            pManager.AddBooleanParameter("Evaluation", "Relative", "The type of distance evaluation to be used. Set to True if you want the distance evaluation to be relative to the edge length, meaning that a value of 1.00 will make each edge to touch its next edge." +
                " \n Set to False for the evaluation to be in absolute metric units", GH_ParamAccess.item, true);

            // With the default {0.0, 1.0}, every other vertex along the axis stays in place and
            // the rest move by one full edge length when relative evaluation is on.
            pManager.AddNumberParameter("Value Pattern", "Values", "Input one or more displacement values to create a plaid/tartan pattern. " +
                "In case you provide only one displacement value, it will automatically alternate with 0.0.", GH_ParamAccess.list, new double[] { 0.0, 1.0 });

            // The input's preview is hidden so that only the output mesh is drawn.
            SMeshParameter parameter = Params.Input[0] as SMeshParameter;
            parameter.Hidden = true;
        }

        /// <summary>
        /// The Exposure property controls where in the panel a component icon 
        /// will appear. There are seven possible locations (primary to septenary), 
        /// each of which can be combined with the GH_Exposure.obscure flag, which 
        /// ensures the component will only be visible on panel dropdowns.
        /// </summary>
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new SMeshParameter(), "SuperMesh", "SMesh", "The Manipulated SuperMesh", GH_ParamAccess.item);
        }

        #region (de)serialization

        /// <summary>
        /// Mirrors axis for the menu check marks, true for the U axis; it is set in SolveInstance
        /// and saved with the document, but the slide itself is driven by axis.
        /// </summary>
        public bool Mode = false;

        protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
        {
            ToolStripMenuItem axis_textItem = GH_DocumentObject.Menu_AppendItem(menu, "Direction of Edge Slide");
            axis_textItem.ForeColor = Color.Gray;
            axis_textItem.CheckOnClick = false;
            axis_textItem.Enabled = false;

            ToolStripMenuItem AxisU = GH_DocumentObject.Menu_AppendItem(menu, "U Axis", this.Menu_UClicked, true, Mode == true);
            AxisU.CheckOnClick = true;

            ToolStripMenuItem AxisV = GH_DocumentObject.Menu_AppendItem(menu, "V Axis", this.Menu_VClicked, true, Mode == false);
            AxisV.CheckOnClick = true;
        }

        private void Menu_UClicked(object sender, EventArgs e)
        {
            RecordUndoEvent("ZigZag Axis set to U Axis");

            // The menu only has an effect when nothing is wired to the Axis input; otherwise the
            // click records an undo event and changes nothing. The new value is stored as volatile
            // data on that input, and the solution is expired so SolveInstance reads it.
            if (Params.Input[1].SourceCount == 0)
            {
                axis = 0;
                Params.Input[1].ClearData();
                Params.Input[1].AddVolatileData(new GH_Path(0), 0, axis);
                ExpireSolution(true);
            }
        }

        private void Menu_VClicked(object sender, EventArgs e)
        {
            RecordUndoEvent("ZigZag Axis set to V Axis");

            if (Params.Input[1].SourceCount == 0)
            {
                axis = 1;
                Params.Input[1].ClearData();
                Params.Input[1].AddVolatileData(new GH_Path(0), 0, axis);
                ExpireSolution(true);
            }
        }

        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            writer.SetBoolean("Mode", Mode);
            writer.SetInt32("axis", axis);
            return base.Write(writer);
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // If there is no "axis" entry, TryGetInt32 leaves axis at its current value; the value
            // is then pushed to the Axis input so that an unwired input reproduces the saved
            // choice.
            Mode = reader.GetBoolean("Mode");
            reader.TryGetInt32("axis", ref axis);
            Params.Input[1].ClearData();
            Params.Input[1].AddVolatileData(new GH_Path(0), 0, axis);
            return base.Read(reader);
        }

        #endregion


        /// <summary>
        /// Holds the clone made on the latest solve and is replaced each time.
        /// </summary>
        private SMesh smesh = null;
        /// <summary>
        /// Shared by SolveInstance, the menu handlers and serialization: 0 selects the U axis, and
        /// the vertex loop treats any other value as the V axis.
        /// </summary>
        public int axis = 0;


        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            SMesh SM = null;
            GH_Structure<GH_Number> valuePatterns = new GH_Structure<GH_Number>();
            bool relative = false;

            DA.GetData(0, ref SM);
            DA.GetData(2, ref relative);

            // When the Axis input has no data, axis keeps its previous value and is written back
            // to the input so the parameter shows the value in use.
            if (!DA.GetData(1, ref axis))
            {
                Params.Input[1].ClearRuntimeMessages();
                Params.Input[1].AddVolatileData(new GH_Path(0), 0, axis);
            }

            // Values other than 0 and 1 leave Message and Mode unchanged.
            if (axis == 0) { Message = "U Axis"; Mode = true; }
            else if (axis == 1) { Message = "V Axis"; Mode = false; }

            // All moves are applied to this clone, so the incoming SMesh is left as it was.
            smesh = SM.SafeClone();

            // Each pattern input becomes one branch of valuePatterns, in input order.
            for (int i = 3; i < Params.Input.Count; i++)
            {
                List<GH_Number> values = new List<GH_Number>();
                GH_Path path = new GH_Path(i);

                DA.GetDataList(i, values);
                // A single non-zero value is turned into the pair {0, value}, so {2.5} becomes {0,
                // 2.5} and vertices alternate between staying and moving; a single 0 is left as it
                // is.
                if (values.Count == 1 && values[0].Value != 0.0) { values.Add(values[0]); values[0] = new GH_Number(0.0); }
                valuePatterns.AppendRange(values, path);
            }

            // Each vertex is visited once, by its [i, j] position in the U by V vertex grid.
            for (int i = 0; i < smesh.UCount_Vertices; i++)
            {
                for (int j = 0; j < smesh.VCount_Vertices; j++)
                {
                    SPoint vertex = smesh.StructuredVertices[i, j];
                    SEdge edge;
                    Vector3d axisDirection;
                    double edgeLength, displacement;

                    if (axis == 0)
                    {
                        // For the U axis, the row index j picks the pattern and i picks the value,
                        // both wrapping. With patterns {0, 1} and {0, 0.5}, vertex [3, 1] uses the
                        // second pattern and value index 3 % 2 = 1, which gives 0.5.
                        displacement = valuePatterns.Branches[j % valuePatterns.Branches.Count][i % valuePatterns.Branches[j % valuePatterns.Branches.Count].Count].Value;

                        // Boundary vertices have only one U edge, so the first column uses its
                        // right edge and the last column its left edge. Interior vertices use the
                        // edge on the side they move toward, chosen by the sign of the
                        // displacement, so relative moves scale with that neighbouring edge.
                        if (i == 0) { edge = vertex.GetEdge(vertex.RIGHT_EDGE, Enumerations.EdgeTypes.UEdge); }
                        else if (i == smesh.UCount_Vertices - 1) { edge = vertex.GetEdge(vertex.LEFT_EDGE, Enumerations.EdgeTypes.UEdge); }
                        else
                        {
                            if (displacement >= 0) { edge = vertex.GetEdge(vertex.RIGHT_EDGE, Enumerations.EdgeTypes.UEdge); }
                            else { edge = vertex.GetEdge(vertex.LEFT_EDGE, Enumerations.EdgeTypes.UEdge); }
                        }

                        edgeLength = edge.Geometry.Length;
                        axisDirection = vertex.UAxis;
                    }

                    else
                    {
                        // The V axis swaps the roles: i picks the pattern and j picks the value
                        // inside it.
                        displacement = valuePatterns.Branches[i % valuePatterns.Branches.Count][j % valuePatterns.Branches[i % valuePatterns.Branches.Count].Count].Value;

                        // The same boundary rule applies as for U, with the up edge for the first
                        // row and the down edge for the last.
                        if (j == 0) { edge = vertex.GetEdge(vertex.UP_EDGE, Enumerations.EdgeTypes.VEdge); }
                        else if (j == smesh.VCount_Vertices - 1) { edge = vertex.GetEdge(vertex.DOWN_EDGE, Enumerations.EdgeTypes.VEdge); }
                        else
                        {
                            if (displacement >= 0) { edge = vertex.GetEdge(vertex.UP_EDGE, Enumerations.EdgeTypes.VEdge); }
                            else { edge = vertex.GetEdge(vertex.DOWN_EDGE, Enumerations.EdgeTypes.VEdge); }
                        }


                        edgeLength = edge.Geometry.Length;
                        axisDirection = vertex.VAxis;
                    }



                    // Both cases start from InitialLocation, not the current Location, so the
                    // result depends only on the initial positions. Relative mode scales by the
                    // chosen edge length: with length 2 and displacement 0.5, the vertex moves by
                    // axisDirection times 1, while absolute mode would move it by axisDirection
                    // times 0.5.
                    if (relative == true)
                    {
                        smesh.StructuredVertices[i, j].Location = vertex.InitialLocation + axisDirection * (edgeLength * displacement);
                    }
                    else
                    {
                        smesh.StructuredVertices[i, j].Location = vertex.InitialLocation + axisDirection * displacement;
                    }

                }
            }

            // Called once, after the loop has set every vertex location, rather than inside the
            // loop.
            smesh.UpdateGeometry();

            DA.SetData(0, smesh);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.SMesh_Slide;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("{d34df087-1d07-40c7-a3f8-980889102f02}"); }
        }

        public bool CanInsertParameter(GH_ParameterSide side, int index)
        {
            // Only inputs after the first three can be inserted, so SMesh, Axis and Relative keep
            // the indices 0 to 2 that SolveInstance relies on.
            if (side == GH_ParameterSide.Input && index > 2) { return true; }
            else { return false; }
        }

        public bool CanRemoveParameter(GH_ParameterSide side, int index)
        {
            // Removal is likewise limited to pattern inputs, and only while at least one exists.
            if (side == GH_ParameterSide.Input && Params.Input.Count > 3 && index > 2) { return true; }
            else { return false; }
        }

        public IGH_Param CreateParameter(GH_ParameterSide side, int index)
        {
            Param_Number param = new Param_Number();
            param.Access = GH_ParamAccess.list;

            char[] alphabet = "BCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();

            // The letter comes from Params.Input.Count before the new input is added: with four
            // inputs the new one is "B", and with five it is "C".
            param.Name = "Slide Pattern " + alphabet[Params.Input.Count - 4];
            param.NickName = "Values " + alphabet[Params.Input.Count - 4];

            // The ordinal follows the same count, so with six inputs the description reads "every
            // 4th row".
            if (Params.Input.Count - 4 == 0) { param.Description = "A value pattern for every 2nd row. Input one or more displacement values to create a zigzag pattern. In case you provide only one displacement value, it will alternate with 0.0, in order to create the zigzag effect. In case you provide two or more values they will alternate in order to create the zigzag effect."; }
            else if (Params.Input.Count - 4 == 1) { param.Description = "A value pattern for every 3rd row. Input one or more displacement values to create a zigzag pattern. In case you provide only one displacement value, it will alternate with 0.0, in order to create the zigzag effect. In case you provide two or more values they will alternate in order to create the zigzag effect."; }
            else { param.Description = "A value pattern for every " + (Params.Input.Count - 2) + "th row. Input one or more displacement values to create a zigzag pattern. In case you provide only one displacement value, it will alternate with 0.0, in order to create the zigzag effect. In case you provide two or more values they will alternate in order to create the zigzag effect."; }

            // New pattern inputs start with {0, 1}, the same values as the first pattern input's
            // default.
            param.SetPersistentData(new double[2] { 0, 1 });
            return param;
        }

        public bool DestroyParameter(GH_ParameterSide side, int index)
        {
            return true;
        }

        public void VariableParameterMaintenance()
        {
            return;
        }
    }
}

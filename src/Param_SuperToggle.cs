/*
 * Provides a Grasshopper input parameter that outputs a user-edited list of booleans, all in
 * branch {0}, one per clickable toggle on its canvas capsule. Values is the single source of the
 * data: CollectVolatileData_Custom turns it into output, Read/Write and SaveState/LoadState
 * persist it, and the nested attributes class draws and edits it through the +, - and double-click
 * actions. PatternLength is kept equal to Values.Count by the constructor, Read, LoadState and the
 * plus and minus handlers. The minus button relies on that equality to pick the last entry.
 */
namespace SuperMesh
{
    using System;
    using System.Drawing;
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
    using Grasshopper.GUI;
    using Grasshopper.GUI.Canvas;
    using System.Windows.Forms;
    using SuperMesh.Enumerations;
    using SuperMesh.Properties;

    public class SuperToggle : GH_Param<GH_Boolean>, IGH_StateAwareObject
    {
        public SuperToggle() : base(new GH_InstanceDescription("Super Boolean Toggle", "SuperToggle", "An expandable / reducible collection of boolean toggles! Use the + / - signs to add remove boolean values.", "SuperMesh", "Utilities"))
        {
            // The parameter starts with two toggles, true and false, and PatternLength has to
            // match that count.
            this.PatternLength = 2;

            Values = new List<bool>() { true, false };
        }

        /// <summary>
        /// List order is the output order, and after each layout it matches ButtonRectangles index
        /// for index.
        /// </summary>
        public List<bool> Values;

        public int PatternLength = 0;

        /// <summary>
        /// Rebuilds the output from Values on every collection. The data is cleared first so that
        /// removed toggles do not linger, and every value goes to path {0}.
        /// </summary>
        protected override void CollectVolatileData_Custom()
        {
            m_data.Clear();

            foreach (bool s in Values)
            {
                m_data.Append(new GH_Boolean(s), new GH_Path(0));
            }
        }

        public override void CreateAttributes()
        {
            m_attributes = new SuperToggleAttributes(this);
        }

        /// <summary>
        /// Reads what Write stores: a DataCount followed by that many indexed BooleanValues
        /// entries. Values is replaced, and PatternLength is counted up alongside it so the two
        /// stay equal. A count of 0 leaves an empty list.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            this.PatternLength = 0;

            int valueCount = reader.GetInt32("DataCount");
            this.Values = new List<bool>();

            for (int i = 0; i < valueCount; i++)
            {
                this.Values.Add(reader.GetBoolean("BooleanValues", i));
                this.PatternLength++;
            }

            return base.Read(reader);
        }

        /// <summary>
        /// The keys and their order must stay in step with Read.
        /// </summary>
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            writer.SetInt32("DataCount", this.Values.Count);

            for (int i = 0; i < this.Values.Count; i++)
            {
                writer.SetBoolean("BooleanValues", i, this.Values[i]);
            }

            return base.Write(writer);
        }

        // HANDLE STATE

        public string SaveState()
        {
            // Joins the bool.ToString() values with commas, so {true, false} becomes "True,False".
            string savestate = "";

            for (int i = 0; i < this.Values.Count; i++)
            {
                savestate += this.Values[i].ToString();

                if (i < this.Values.Count - 1)
                {
                    savestate += ",";
                }
            }
            return savestate;
        }

        public void LoadState(string _states)
        {
            // Parses the SaveState format. Matching is case-insensitive, so "True" and "true" both
            // give true. Any other token gives false, including one with stray spaces, since
            // tokens are not trimmed.
            string[] s = _states.Split(new char[] { ',' });

            // PatternLength is set from the token count, which matches the list rebuilt below.
            this.PatternLength = s.Length;
            this.Values.Clear();

            for (int i = 0; i < s.Length; i++)
            {
                if (s[i].Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    this.Values.Add(true);
                }
                else
                {
                    this.Values.Add(false);
                }
            }

            // Passing false expires the parameter without asking for an immediate new solution,
            // unlike the canvas handlers, which pass true.
            this.ExpireSolution(false);
        }

        // ------- //
        // METHODS //
        // ------- //

        public override GH_ParamData DataType
        { get { return GH_ParamData.remote; } }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        public override GH_ParamKind Kind => GH_ParamKind.input;

        // ---------- //
        // Attributes //
        // ---------- //

        public class SuperToggleAttributes : GH_Attributes<SuperToggle>
        {
            /// <summary>
            /// Canvas locations of mouse-down and mouse-up on the + / - buttons. A release counts
            /// as a click only if it lies within 20 units of DragStart on both axes.
            /// </summary>
            public PointF DragStart;
            public PointF DragEnd;

            /// <summary>
            /// Holds one rectangle per entry in Values, rebuilt in Layout. Index i is used both to
            /// hit-test and to draw Values[i].
            /// </summary>
            public List<Rectangle> ButtonRectangles = new List<Rectangle>();

            public RectangleF PlusButton = new RectangleF();
            public RectangleF MinusButton = new RectangleF();

            /// <summary>
            /// Height of the + / - button strip above the toggles.
            /// </summary>
            public int Top_Buttons_Height = 22;
            public int IntendedHeight = 22;

            /// <summary>
            /// Builds the rectangle for toggle index: full width, sizeY tall, stacked below the
            /// button strip, then shrunk by 2 on each side. With the pivot at (100, 50), sizeX 80,
            /// sizeY 22 and index 1, it starts at (100, 94) and ends as 76 × 18 at (102, 96).
            /// </summary>
            public void AddButton(PointF _pivot, int sizeX, int sizeY, int index)
            {
                Rectangle rec = new Rectangle();

                rec.X = (int)_pivot.X;
                rec.Y = (int)_pivot.Y + sizeY * (index) + Top_Buttons_Height;

                rec.Height = sizeY;
                rec.Width = sizeX;

                rec.Inflate(-2, -2);

                ButtonRectangles.Add(rec);
            }

            /// <summary>
            /// Removes the rectangle and the value at the same index so that both lists stay
            /// parallel. Adjusting PatternLength is left to the caller.
            /// </summary>
            public void RemoveButton(int index)
            {
                ButtonRectangles.RemoveAt(index);
                Owner.Values.RemoveAt(index);
                Owner.ExpireSolution(true);
            }

            public SuperToggleAttributes(SuperToggle owner) : base(owner)
            { }

            /// <summary>
            /// Sizes the capsule to 80 wide and 22 plus 22 per value tall, so three values give a
            /// height of 88. The top strip is split into + (left half) and - (right half), each
            /// inset by 2. The toggle rectangles are then rebuilt from scratch to match the current
            /// count.
            /// </summary>
            protected override void Layout()
            {
                Bounds = new RectangleF(Pivot, new SizeF(80, Top_Buttons_Height + 22 * Owner.Values.Count));

                Rectangle ownerBounds = GH_Convert.ToRectangle(Bounds);

                PlusButton = ownerBounds;
                PlusButton.Height = Top_Buttons_Height;
                PlusButton.Width = (int)Bounds.Width / 2;
                PlusButton.Inflate(-2, -2);

                MinusButton = ownerBounds;
                MinusButton.Height = Top_Buttons_Height;
                MinusButton.X = ownerBounds.X + (int)Bounds.Width / 2;
                MinusButton.Width = (int)Bounds.Width / 2;
                MinusButton.Inflate(-2, -2);

                ButtonRectangles.Clear();
                for (int i = 0; i < Owner.Values.Count; i++)
                {
                    AddButton(Pivot, (int)Bounds.Width, 22, i);
                }
            }

            public override void ExpireLayout()
            {
                base.ExpireLayout();
            }

            protected override void Render(GH_Canvas canvas, System.Drawing.Graphics graphics, GH_CanvasChannel channel)
            {
                // The wires channel draws incoming connections. The objects channel draws the
                // body, the two buttons and one capsule per value.
                if (channel == GH_CanvasChannel.Wires)
                {
                    base.RenderIncomingWires(canvas.Painter, Owner.Sources, Owner.WireDisplay);
                }

                else if (channel == GH_CanvasChannel.Objects)
                {
                    GH_Palette palette;
                    // The body colour follows the owner's runtime message level, and is white when
                    // there is no warning or error.
                    switch (this.Owner.RuntimeMessageLevel)
                    {
                        default:
                            palette = GH_Palette.White;
                            break;
                        case GH_RuntimeMessageLevel.Warning:
                            palette = GH_Palette.Warning;
                            break;
                        case GH_RuntimeMessageLevel.Error:
                            palette = GH_Palette.Error;
                            break;
                    }

                    GH_Capsule capsule1 = GH_Capsule.CreateCapsule(Bounds, palette);

                    // The output grip sits at the vertical middle of the whole capsule, so it
                    // moves as toggles are added or removed.
                    capsule1.AddOutputGrip(Pivot.Y + Bounds.Height * 0.5f);
                    capsule1.Render(graphics, Selected, Owner.Locked, true);
                    // Each capsule is disposed right after rendering, because a new one is created
                    // on every render.
                    capsule1.Dispose();
                    capsule1 = null;

                    GH_Capsule capsule_plus = GH_Capsule.CreateTextCapsule(PlusButton, PlusButton, GH_Palette.White, "+", 2, 0);
                    capsule_plus.Render(graphics, false, Owner.Locked, false);
                    capsule_plus.Dispose();
                    capsule_plus = null;

                    GH_Capsule capsule_minus = GH_Capsule.CreateTextCapsule(MinusButton, MinusButton, GH_Palette.White, "-", 2, 0);
                    capsule_minus.Render(graphics, false, Owner.Locked, false);
                    capsule_minus.Dispose();
                    capsule_minus = null;

                    for (int i = 0; i < ButtonRectangles.Count; i++)
                    {
                        Rectangle bo = ButtonRectangles[i];

                        GH_Palette buttonPal;

                        // True toggles are blue and false ones white, each labelled with
                        // bool.ToString().
                        if (Owner.Values[i] == false)
                            buttonPal = GH_Palette.White;
                        else
                            buttonPal = GH_Palette.Blue;

                        GH_Capsule capsule = GH_Capsule.CreateTextCapsule(bo, bo, buttonPal, Owner.Values[i].ToString(), 2, 0);
                        capsule.Render(graphics, false, Owner.Locked, false);
                        capsule.Dispose();
                        capsule = null;
                    }
                }
            }

            /// <summary>
            /// Double-clicking a toggle flips its value. The undo record is taken before the
            /// change, so undo restores the old value. Clicks outside all toggles fall through to
            /// the base handler.
            /// </summary>
            public override GH_ObjectResponse RespondToMouseDoubleClick(GH_Canvas sender, GH_CanvasMouseEvent e)
            {
                if (e.Button == MouseButtons.Left)
                {
                    for (int i = 0; i < ButtonRectangles.Count; i++)
                    {
                        Rectangle bo = ButtonRectangles[i];
                        RectangleF control_bounds = new RectangleF(bo.X, bo.Y, bo.Width, bo.Height);
                        if (control_bounds.Contains(e.CanvasLocation))
                        {
                            Owner.RecordUndoEvent("MultiBoolean Value Change");

                            Owner.Values[i] = !Owner.Values[i];

                            Owner.ExpireSolution(true);
                            return GH_ObjectResponse.Handled;
                        }
                    }
                }
                return base.RespondToMouseDoubleClick(sender, e);
            }

            /// <summary>
            /// Only records the start point. The event is still passed to the base handler, so the
            /// canvas keeps its normal press handling.
            /// </summary>
            public override GH_ObjectResponse RespondToMouseDown(GH_Canvas sender, GH_CanvasMouseEvent e)
            {
                if (e.Button == MouseButtons.Left)
                {
                    if (PlusButton.Contains(e.CanvasLocation) || MinusButton.Contains(e.CanvasLocation))
                    {
                        DragStart = e.CanvasLocation;
                    }
                }

                return base.RespondToMouseDown(sender, e);
            }

            /// <summary>
            /// Handles a release over + or -: a short move since DragStart adds a false toggle or
            /// removes the last one. Either way, a release over a button is reported as handled,
            /// even when the move was too long to count as a click.
            /// </summary>
            public override GH_ObjectResponse RespondToMouseUp(GH_Canvas sender, GH_CanvasMouseEvent e)
            {
                if (e.Button == MouseButtons.Left)
                {
                    if (PlusButton.Contains(e.CanvasLocation))
                    {
                        DragEnd = e.CanvasLocation;

                        if (Math.Abs(DragEnd.X - DragStart.X) < 20 &&
                            Math.Abs(DragEnd.Y - DragStart.Y) < 20)
                        {
                            Owner.RecordUndoEvent("MultiBoolean Value Add");

                            Owner.Values.Add(false);
                            Owner.ExpireSolution(true);
                            // PatternLength is raised after expiring, which keeps it equal to
                            // Values.Count.
                            Owner.PatternLength++;
                        }
                        return GH_ObjectResponse.Handled;
                    }
                    else if (MinusButton.Contains(e.CanvasLocation))
                    {
                        DragEnd = e.CanvasLocation;

                        if (Math.Abs(DragEnd.X - DragStart.X) < 20 &&
                            Math.Abs(DragEnd.Y - DragStart.Y) < 20)
                        {
                            // At least one toggle always remains. RemoveButton gets the last index
                            // from PatternLength, which relies on PatternLength equalling
                            // Values.Count.
                            if (Owner.PatternLength > 1)
                            {
                                Owner.RecordUndoEvent("MultiBoolean Value Remove");

                                RemoveButton(Owner.PatternLength - 1);
                                Owner.ExpireSolution(true);
                                Owner.PatternLength--;
                            }
                        }
                        return GH_ObjectResponse.Handled;
                    }
                }
                return base.RespondToMouseUp(sender, e);
            }
        }

        // ---------- //
        // Properties //
        // ---------- //

        /// <summary>
        /// The default instance GUID as a constant Unique ID
        /// </summary>
        public override Guid ComponentGuid { get { return new Guid("{e1eaa36e-26e3-496c-bcad-78f05e93c426}"); } }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.SMesh_BooleanList;
    }
}

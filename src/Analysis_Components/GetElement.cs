/*
 * Filters a Grasshopper data tree of SuperMesh elements (SPoint, SEdge, SFace) by comparing each
 * element's two-part StructuredIndex with the integer inputs U and V. The Mode flag chooses
 * additive selection, which keeps matches, or subtractive selection, which keeps everything else.
 * Mode is switched from the context menu, saved and restored with the document, and shown as the
 * component message. SolveInstance reads the inputs, relabels the first input and output after the
 * type of the first item, walks a one- or two-level tree, and writes one flat list. It then sets
 * ShowText from the output count, and DrawViewportWires reads that flag to draw {U,V} labels on
 * the output elements.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Geometry;

using Rhino.Geometry;

using SuperMesh;
using SuperMesh.Properties;
using SuperMesh.Enumerations;

namespace SuperMesh.Analysis_Components
{
	/// <summary>
	/// Public fields keep the last solve's inputs, output and display flag between SolveInstance
	/// and viewport drawing.
	/// </summary>
	public class GetElement : GH_Component
	{
		/// <summary>
		/// Rebuilt on every solve and written to output 0 as a flat list.
		/// </summary>
		public List<IGH_Goo> outputdata;
		/// <summary>
		/// U and V default to 0 and are overwritten by the inputs on each solve. They are compared
		/// with StructuredIndex[0] and StructuredIndex[1].
		/// </summary>
		public int U = 0;
		public int V = 0;
		public GH_Structure<IGH_Goo> inputdata = new GH_Structure<IGH_Goo>();
		public bool ShowText;
		/// <summary>
		/// True means additive and false means subtractive. It is stored under the key "Mode" by
		/// Write and Read.
		/// </summary>
		public bool Mode = true;

		/// <summary>
		/// Each implementation of GH_Component must provide a public 
		/// constructor without any arguments.
		/// Category represents the Tab in which the component will appear, 
		/// Subcategory the panel. If you use non-existing tab or panel names, 
		/// new tabs/panels will automatically be created.
		/// </summary>
		public GetElement()
		  : base("Get SuperMesh Element", "Element", "Get the single SuperMesh element (Spoint, SEdge or SFace) that belongs to a specified Row and Column of the SuperMesh", "SuperMesh", "03-Pattern")
		{
		}

		/// <summary>
		/// Places the component in the secondary group of its panel.
		/// </summary>
		public override GH_Exposure Exposure
			=> GH_Exposure.secondary;

		/// <summary>
		/// Registers all the input parameters for this component.
		/// </summary>
		protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
		{
			// Tree access gives SolveInstance the branch paths, and their depth decides between
			// one- and two-level handling.
			pManager.AddGenericParameter("SuperMesh Elements", "E", "The SuperMesh Elements to filter", GH_ParamAccess.tree);
			pManager.AddIntegerParameter("Column Index", "U", "The index of the column to get (U  number)", GH_ParamAccess.item, 0);
			pManager.AddIntegerParameter("Row Index", "V", "The index of the row to get (V number)", GH_ParamAccess.item, 0);
		}

		/// <summary>
		/// Registers all the output parameters for this component.
		/// </summary>
		protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
		{
			// Filled with the whole filtered list through SetDataList.
			pManager.AddGenericParameter("SuperMesh Elements", "E", "The filtered SuperMesh Elements (SPoints, SEdges or SFaces).", GH_ParamAccess.item);
		}

		/// <summary>
		/// This is the method that actually does the work.
		/// </summary>
		/// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
		protected override void SolveInstance(IGH_DataAccess DA)
		{
			// Refreshed on every solve, so a menu change shows up once the solution is recomputed.
			if (Mode == true) { Message = "Additive"; } else {Message = "Subtractive"; }

			DA.GetDataTree(0, out inputdata);
			DA.GetData(1, ref U);
			DA.GetData(2, ref V);

			outputdata = new List<IGH_Goo>();
			// Depth of the tree, taken from the index count of the longest path. For example, path
			// {2;5} gives 2.
			var dimensions = inputdata.Paths[inputdata.LongestPathIndex()].Indices.Length;
			// The first path indices of the shortest and longest paths bound the outer-index loop
			// used for two-level trees.
			var min = inputdata.Paths[inputdata.ShortestPathIndex()].Indices[0];
			var max = inputdata.Paths[inputdata.LongestPathIndex()].Indices[0];

			// Make text appropriate for the type of SuperMesh Element entering the component
			if (inputdata.Branches[0][0] is SFace)
			{
				// The type of the first item in the first branch decides which names and
				// descriptions the input and output show.
				base.Params.Input[0].NickName = "SFaces";
				base.Params.Input[0].Name = "SuperFaces";
				base.Params.Input[0].Description = "A 2D Data Tree of SuperFace elements.";
				base.Params.Output[0].NickName = "SFaces";
				base.Params.Output[0].Name = "SuperFaces";
				base.Params.Output[0].Description = "A Single SuperFace element.";
			}
			else if (inputdata.Branches[0][0] is SPoint)
			{
				base.Params.Input[0].NickName = "SPoints";
				base.Params.Input[0].Name = "SuperPoints";
				base.Params.Input[0].Description = "A 2D Data Tree of SuperPoint elements.";
				base.Params.Output[0].NickName = "SPoints";
				base.Params.Output[0].Name = "SupePoints";
				base.Params.Output[0].Description = "A Single SuperPoint element.";
			}
			if (inputdata.Branches[0][0] is SEdge)
			{
				base.Params.Input[0].NickName = "SEdges";
				base.Params.Input[0].Name = "SuperEdges";
				base.Params.Input[0].Description = "A 2D Data Tree of SuperEdge elements.";
				base.Params.Output[0].NickName = "SEdges";
				base.Params.Output[0].Name = "SuperEdges";
				base.Params.Output[0].Description = "A Single SuperEdge element.";
			}

			// Single-level tree: each branch is scanned directly.
			if (dimensions == 1) // deal with 1D Data Tree
			{
				for (int i = 0; i < inputdata.Branches.Count; i++)
				{
					GH_Path p = new GH_Path(i);
					var list = inputdata.Branches[i];

					for (int j = 0; j < list.Count; j++)
					{
						var objectItem = list[j];
						if (objectItem is SFace)
						{
							SFace face = (SFace)objectItem;
							// The match result is compared with Mode. With U=1 and V=2, an item at
							// {1,2} gives true, so additive mode keeps it and subtractive mode
							// drops it. An item at {0,2} gives false, so only subtractive mode
							// keeps it.
							if ((face.StructuredIndex[0] == U && face.StructuredIndex[1] == V) == Mode)
							{
								// In additive mode the list is cleared before adding and the
								// branch scan stops after the match. The output therefore holds
								// one item, the match from the last branch that had one.
								if (Mode == true) { outputdata = new List<IGH_Goo>(); }
								outputdata.Add(face);
								if (Mode == true) { break; }
							}
						}
						else if (objectItem is SEdge)
						{
							SEdge edge = (SEdge)objectItem;
							if ((edge.StructuredIndex[0] == U && edge.StructuredIndex[1] == V) == Mode)
							{
								if (Mode == true) { outputdata = new List<IGH_Goo>(); }
								outputdata.Add(edge);
								if (Mode == true) { break; }
							}
						}
						else if (objectItem is SPoint)
						{
							SPoint point = (SPoint)objectItem;
							if ((point.StructuredIndex[0] == U && point.StructuredIndex[1] == V) == Mode)
							{
								if (Mode == true) { outputdata = new List<IGH_Goo>(); }
								outputdata.Add(point);
								if (Mode == true) { break; }
							}
						}
					}
				}

			}
			else if (dimensions == 2) // deal with 2D Data Tree
			{
				// Two-level tree {A;B}: branches are regrouped by A before scanning.
				outputdata = new List<IGH_Goo>();
				List<GH_Structure<IGH_Goo>> megalist = new List<GH_Structure<IGH_Goo>>();

				// Builds one structure per first index from min to max, with each branch re-pathed
				// by its second index. Paths {0;0}, {0;1} and {1;0} give megalist[0] with branches
				// {0} and {1}, and megalist[1] with branch {0}.
				for (int i = min; i <= max; i++)
				{
					GH_Structure<IGH_Goo> new_GH_DataStructure = new GH_Structure<IGH_Goo>();
					for (int j = 0; j < inputdata.Branches.Count; j++)
					{
						if (inputdata.Paths[j].Indices[0] == i)
						{
							new_GH_DataStructure.AppendRange(inputdata.Branches[j], new GH_Path(inputdata.Paths[j].Indices[1]));
						}
					}
					megalist.Add(new_GH_DataStructure);
				}

				// Unlike the single-level case, outputdata is not cleared here, so matches from
				// every regrouped branch build up. Break only ends the scan of the current branch.
				for (int i = 0; i < megalist.Count; i++)
				{

					GH_Structure<IGH_Goo> assembly = megalist[i];
					for (int h = 0; h < assembly.Branches.Count; h++)
					{
						GH_Path p = new GH_Path(i);
						var list = assembly.Branches[h];

						for (int j = 0; j < list.Count; j++)
						{
							var objectItem = list[j];
							if (objectItem is SFace)
							{
								SFace face = (SFace)objectItem;
								if ((face.StructuredIndex[0] == U && face.StructuredIndex[1] == V) == Mode)
								{
									outputdata.Add(face);
									if (Mode == true) { break; }
								}
							}
							else if (objectItem is SEdge)
							{
								SEdge edge = (SEdge)objectItem;
								if ((edge.StructuredIndex[0] == U && edge.StructuredIndex[1] == V) == Mode)
								{
									outputdata.Add(edge);
									if (Mode == true) { break; }
								}
							}
							else if (objectItem is SPoint)
							{
								SPoint point = (SPoint)objectItem;
								if ((point.StructuredIndex[0] == U && point.StructuredIndex[1] == V) == Mode)
								{
									outputdata.Add(point);
									if (Mode == true) { break; }
								}
							}
						}
					}
				}
			}
			else if (dimensions > 2)
			{
				// The output stays the empty list created above.
				AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Sorry, can't operate on DataTrees with more than two dimensions ({A} or {A;B}).");
			}

			// Items from all branches go out together as one list.
			DA.SetDataList(0, outputdata);

			// Decide whether or not the text labels should appear on the Rhino Viewport
			if (Params.Output[0].VolatileDataCount < 500)
			{
				ShowText = true;
			}
			else { ShowText = false;
				// The remark only appears while the component's preview is turned on.
				if (!Hidden)
				{
					AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Due to the large number of Elements (>500), their UV Index Labels will not be displayed in the Rhino viewport to preserve performance.");
				}
			}

		}

		/// <summary>
		/// Provides an Icon for the component.
		/// </summary>
		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return Resources.SMesh_Item;
			}
		}

		/// <summary>
		/// Gets the unique ID for this component. Do not change this ID after release.
		/// </summary>
		public override Guid ComponentGuid
		{
			// Grasshopper uses this GUID to recognise saved instances of the component.
			get { return new Guid("{c0e3c440-4aec-4e64-b70c-0e7e1db29c79}"); }
		}

		/// <summary>
		/// Draw the U and V indices of each element
		/// </summary>
		public override void DrawViewportWires(IGH_PreviewArgs args)
		{
			// The base call draws the usual wire preview before any labels are added.
			base.DrawViewportWires(args);
			if (ShowText)
			{

				// AllData(true) leaves out null entries.
				foreach (object item in this.Params.Output[0].VolatileData.AllData(true))
				{

					// Exact type checks, so only items whose runtime type is exactly SPoint, SEdge
					// or SFace get a label.
					if (item.GetType() == typeof(SPoint))
					{
						SPoint spoint = (SPoint)item;

						double ppu;
						args.Viewport.GetWorldToScreenScale(spoint.Location, out ppu);

						// Pixels per world unit at the element. Labels are drawn only when this
						// exceeds 15, which happens when zoomed in close enough.
						if (ppu > 15)
						{
							// The label is shifted by -0.5 world units in X and Y from the point.
							args.Display.Draw2dText("{" + spoint.StructuredIndex[0].ToString() + "," + spoint.StructuredIndex[1].ToString() + "}", Color.Black, new Point3d(spoint.Location.X - 0.5, spoint.Location.Y - 0.5, spoint.Location.Z), true, 12);
						}
					}
					else if (item.GetType() == typeof(SEdge))
					{
						SEdge sedge = (SEdge)item;
						double ppu;
						args.Viewport.GetWorldToScreenScale(sedge.Geometry.PointAt(0.5), out ppu);
						if (ppu > 15)
						{
							// U edges get dark red labels 0.3 units below the midpoint. V edges
							// get dark green labels 0.3 units left of it. Diagonal A and B edges
							// use the same two colours, placed at the midpoint itself.
							if (sedge.Direction == EdgeTypes.UEdge)
							{
								args.Display.Draw2dText("{" + sedge.StructuredIndex[0].ToString() + "," + sedge.StructuredIndex[1].ToString() + "}", Color.DarkRed, new Point3d(sedge.Geometry.PointAt(.5).X, sedge.Geometry.PointAt(0.5).Y - 0.3, sedge.Geometry.PointAt(0.5).Z), true, 12);
							}
							else if (sedge.Direction == EdgeTypes.VEdge)
							{
								args.Display.Draw2dText("{" + sedge.StructuredIndex[0].ToString() + "," + sedge.StructuredIndex[1].ToString() + "}", Color.DarkGreen, new Point3d(sedge.Geometry.PointAt(.5).X - 0.3, sedge.Geometry.PointAt(0.5).Y, sedge.Geometry.PointAt(0.5).Z), true, 12);
							}
							else if (sedge.Direction == EdgeTypes.DiagonalA)
							{
								args.Display.Draw2dText("{" + sedge.StructuredIndex[0].ToString() + "," + sedge.StructuredIndex[1].ToString() + "}", Color.DarkRed, new Point3d(sedge.Geometry.PointAt(.5).X, sedge.Geometry.PointAt(0.5).Y, sedge.Geometry.PointAt(0.5).Z), true, 12);
							}
							else if (sedge.Direction == EdgeTypes.DiagonalB)
							{
								args.Display.Draw2dText("{" + sedge.StructuredIndex[0].ToString() + "," + sedge.StructuredIndex[1].ToString() + "}", Color.DarkGreen, new Point3d(sedge.Geometry.PointAt(.5).X, sedge.Geometry.PointAt(0.5).Y, sedge.Geometry.PointAt(0.5).Z), true, 12);
							}
						}
					}
					else if (item.GetType() == typeof(SFace))
					{
						SFace sface = (SFace)item;
						double ppu;
						args.Viewport.GetWorldToScreenScale(sface.ClippingBox.Center, out ppu);

						if (ppu > 15)
						{
							int fontsizediscount = 0;
							// Large meshes get smaller labels. On a 45×60 vertex mesh the smaller
							// count, 45, exceeds 20, so the discount is 45/10 = 4 and the font
							// size is 8. Math.Max keeps the size at 1 or more.
							if (Math.Min(sface.BelongsTo.UCount_Vertices, sface.BelongsTo.VCount_Vertices) > 20)
							{
								fontsizediscount = Math.Min(sface.BelongsTo.UCount_Vertices, sface.BelongsTo.VCount_Vertices) / 10;
							}
							args.Display.Draw2dText("{" + sface.StructuredIndex[0].ToString() + "," + sface.StructuredIndex[1].ToString() + "}", Color.DarkBlue, new Point3d(sface.ClippingBox.Center), true, Math.Max(12 - fontsizediscount, 1));
						}
					}
				}
			}
		}

		protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
		{
			// A greyed-out, disabled item that serves as a heading for the two mode options.
			ToolStripMenuItem mode_lbl = GH_DocumentObject.Menu_AppendItem(menu, "Mode of Selection");
			mode_lbl.ForeColor = Color.Gray;
			mode_lbl.CheckOnClick = false;
			mode_lbl.Enabled = false;

			// The tick on each option reflects the current Mode.
			GH_DocumentObject.Menu_AppendItem(menu, "Additive", Menu_AdditiveClicked, true, Mode == true);

			GH_DocumentObject.Menu_AppendItem(menu, "Subtractive", Menu_SubtractiveClicked, true, Mode == false);
		}
		private void Menu_AdditiveClicked(Object sender, EventArgs e)
		{
			// The undo record is made before Mode changes, so undo returns to the previous mode.
			// ExpireSolution then reruns SolveInstance with the new mode.
			RecordUndoEvent("Get Mode set to Additive");
			Mode = true;
			ExpireSolution(recompute: true);
		}

		private void Menu_SubtractiveClicked(Object sender, EventArgs e)
		{
			RecordUndoEvent("Get Mode set to Subtractive");
			Mode = false;
			ExpireSolution(recompute: true);
		}

		public override bool Write(GH_IO.Serialization.GH_IWriter writer)
		{
			// Mode is written next to the base component data so the file keeps the selection
			// mode.
			writer.SetBoolean("Mode", Mode);
			return base.Write(writer);
		}
		public override bool Read(GH_IO.Serialization.GH_IReader reader)
		{
			// Restores the saved mode before the base data is read.
			Mode = reader.GetBoolean("Mode");
			return base.Read(reader);
		}

	}
}

/*
 * Sets up the SuperMesh tab at load time. PriorityLoad registers the tab's short name, its
 * one-letter symbol and its toolbar icon with Grasshopper's component server, then returns Proceed
 * so that loading of the assembly continues.
 */
namespace SuperMesh
{
    using System.Windows.Forms;
    using Grasshopper.Kernel;
    using Grasshopper;
    using Grasshopper.Documentation;
    using Grasshopper.GUI;
    using Grasshopper.GUI.Canvas;
    using SuperMesh.Properties;

    public class ToolbarSetup : GH_AssemblyPriority
    {
        public ToolbarSetup() { }

        public override GH_LoadingInstruction PriorityLoad()
        {
            Instances.ComponentServer.AddCategoryShortName("SuperMesh", "SMesh");
            Instances.ComponentServer.AddCategorySymbolName("SuperMesh", 'S');
            Instances.ComponentServer.AddCategoryIcon("SuperMesh", Resources.Toolbar_40);

            return GH_LoadingInstruction.Proceed;
        }
    }
}

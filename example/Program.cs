// The start: does the host's part, as Grasshopper would, through the stand-in host in stubs/.
using System;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using SuperMesh;

public static class Program
{
    public static void Main()
    {
        // Load the plug-in as Grasshopper does.
        new ToolbarSetup().PriorityLoad();
        // The info object is created only to print its name and description, and nothing later
        // reads it.
        var info = new SuperMeshInfo();
        Console.WriteLine($"{info.Name}: {info.Description}");
        Console.WriteLine($"Category SuperMesh has short name {Instances.ComponentServer.GetCategoryShortName("SuperMesh")}");

        // A curved corner surface wired into Create SuperMesh (U=4, V=3), wired into Deconstruct SuperMesh.
        var document = new GH_Document();
        // The surface reaches the create component only through this param, so the param must be
        // wired as a source and also added to the document below.
        var surface = new Param_Surface();
        surface.SetPersistentData(NurbsSurface.CreateFromCorners(
            new Point3d(0, 0, 0), new Point3d(8, 0, 1), new Point3d(8, 6, 0), new Point3d(0, 6, 2)));
        var create = new SuperMeshFromSurface();
        create.Params.Input[0].AddSource(surface);
        ((Param_Integer)create.Params.Input[1]).SetPersistentData(4);
        ((Param_Integer)create.Params.Input[2]).SetPersistentData(3);
        var deconstruct = new DeconstructSuperMesh();
        deconstruct.Params.Input[0].AddSource(create.Params.Output[0]);
        document.AddObject(surface, false);
        document.AddObject(create, false);
        document.AddObject(deconstruct, false);
        // Solving must come after the three AddObject calls. Passing true expires every object
        // first, so all three solve and fill the VolatileData that is read below.
        document.NewSolution(true);

        // AllData(true) flattens every branch and drops null items, so an empty or failed solve
        // prints nothing here.
        foreach (IGH_Goo smesh in create.Params.Output[0].VolatileData.AllData(true))
            Console.WriteLine(smesh);
        // The cast exposes the typed tree, so the branches below enumerate as SPoint. It throws
        // InvalidCastException if the first output is some other param type.
        var points = ((SuperMesh.DataTypes.SPointParameter)deconstruct.Params.Output[0]).VolatileData;
        for (int b = 0; b < points.PathCount; b++)
        {
            Console.Write(points.get_Path(b) + ":");
            foreach (SPoint point in points.get_Branch(b)) Console.Write($" ({point.Location})");
            Console.WriteLine();
        }
        // Only warnings and errors are printed, for both components, and remarks are left out.
        foreach (var obj in new IGH_ActiveObject[] { create, deconstruct })
            foreach (var level in new[] { GH_RuntimeMessageLevel.Warning, GH_RuntimeMessageLevel.Error })
                foreach (string message in obj.RuntimeMessages(level))
                    Console.WriteLine($"{obj.Name} {level}: {message}");
    }
}

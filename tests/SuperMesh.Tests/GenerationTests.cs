using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Xunit;

namespace SuperMesh.Tests
{
    public class GenerationTests
    {
        [Fact]
        public void CreateSuperMeshSamplesTheSurface()
        {
            var doc = new GH_Document();
            var create = Host.Create(doc, 3, 2);
            doc.NewSolution(true);

            var smesh = (SMesh)Host.Items(create.Params.Output[0]).Single();
            Assert.Equal(12, smesh.UnstructuredVertices.Count);
            var surface = Host.CurvedSurface();
            for (int i = 0; i <= 3; i++)
                for (int j = 0; j <= 2; j++)
                {
                    Point3d expected = surface.PointAt(i / 3.0, j / 2.0);
                    Assert.True(smesh.GetVertex(i, j).DistanceTo(expected) < 1e-9);
                }
        }
    }
}

/*
 * Checks Graphviz.Dot and Graphviz.ReadLayout. Dot returns 0 after writing the requested format
 * and a nonzero value for a missing input. ReadLayout fills the node positions and edge points, or
 * on unparsable text returns Size.Empty and leaves both collections empty.
 */
using System.Collections;
using System.Drawing;
using System.IO;
using NGraphviz.Wrapped;
using Xunit;

public class GraphvizTests
{
	[Fact]
	public void DotRendersAFileInTheGivenFormat()
	{
		string input = Path.GetTempFileName();
		string output = Path.GetTempFileName();
		File.WriteAllText(input, "digraph { first -> second }");

		Assert.Equal(0, Graphviz.Dot(input, output, "plain"));
		string plain = File.ReadAllText(output);
		Assert.Contains("node first", plain);
		Assert.Contains("node second", plain);
	}

	[Fact]
	public void DotFailsOnAMissingFile()
	{
		Assert.NotEqual(0, Graphviz.Dot(Path.Combine(Path.GetTempPath(), "missing.dot"), Path.GetTempFileName(), "plain"));
	}

	[Fact]
	public void ReadLayoutReadsSizeNodesAndSplines()
	{
		Hashtable vertices = new Hashtable();
		ArrayList edges = new ArrayList();

		Size size = Graphviz.ReadLayout("digraph { a -> b -> c }", vertices, edges);

		Assert.False(size.IsEmpty);
		Assert.Equal(3, vertices.Count);
		// In the chain a -> b -> c, each node lies above the node it points to, so its Y is
		// greater.
		Assert.True(((PointF)vertices["a"]).Y > ((PointF)vertices["b"]).Y);
		Assert.True(((PointF)vertices["b"]).Y > ((PointF)vertices["c"]).Y);
		Assert.Equal(2, edges.Count);
		foreach (PointF[] points in edges)
		{
			// A cubic Bezier chain has 3n + 1 points: 4 for one segment and 7 for two.
			Assert.True(points.Length >= 4 && points.Length % 3 == 1);
		}
	}

	[Fact]
	public void ReadLayoutOfUnparsableTextIsEmpty()
	{
		Hashtable vertices = new Hashtable();
		ArrayList edges = new ArrayList();

		Assert.Equal(Size.Empty, Graphviz.ReadLayout("digraph {", vertices, edges));
		Assert.Empty(vertices);
		Assert.Empty(edges);
	}
}

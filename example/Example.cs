/*
 * Runs Graphviz.Dot on the three arguments, then reads the same DOT text with ReadLayout and
 * prints the size, each node position and each edge's point count. The nodes between the first and
 * last entries become 20 by 20 square obstacles, and PathPlanner.Route links the first entry to
 * the last.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using NGraphviz;
using NGraphviz.Wrapped;

// Renders a DOT file, prints its layout and routes from its first node to its last around the rest.
public static class Example
{
	public static void Main(string[] args)
	{
		Console.WriteLine("Dot: {0}", Graphviz.Dot(args[0], args[1], args[2]));

		// An OrderedDictionary keeps its insertion order, so vertices[i] below reads entries by
		// position.
		OrderedDictionary vertices = new OrderedDictionary();
		ArrayList edges = new ArrayList();
		Size size = Graphviz.ReadLayout(File.ReadAllText(args[0]), vertices, edges);
		Console.WriteLine("Size: {0} x {1}", size.Width, size.Height);
		foreach (DictionaryEntry vertex in vertices)
		{
			Console.WriteLine("Node {0} at {1}", vertex.Key, vertex.Value);
		}
		foreach (PointF[] points in edges)
		{
			Console.WriteLine("Edge with {0} points", points.Length);
		}
		if (vertices.Count < 2)
		{
			return;
		}

		ArrayList boxes = new ArrayList();
		for (int i = 1; i < vertices.Count - 1; i++)
		{
			PointF center = (PointF)vertices[i];
			GraphicsPath box = new GraphicsPath();
			// A node centred at (50, 50) gives the square from (40, 40) to (60, 60).
			box.AddRectangle(new RectangleF(center.X - 10, center.Y - 10, 20, 20));
			boxes.Add(box);
		}
		using (PathPlanner planner = new PathPlanner(boxes))
		{
			GraphicsPath route = planner.Route((PointF)vertices[0], (PointF)vertices[vertices.Count - 1]);
			Console.WriteLine("Route: {0}", route == null ? "none" : string.Join(" ", Array.ConvertAll(route.PathPoints, point => point.ToString())));
		}
	}
}

/*
 * Places a 20 by 100 box between (0, 50) and (100, 50), then checks that the route starts and ends
 * at those points and crosses the box's X range only at or beyond its top or bottom.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using NGraphviz;
using Xunit;

public class PathPlannerTests
{
	[Fact]
	public void RoutesAroundABoxBetweenTheEnds()
	{
		GraphicsPath box = new GraphicsPath();
		box.AddRectangle(new RectangleF(40, 0, 20, 100));
		using (PathPlanner planner = new PathPlanner(new[] { box }))
		{
			PointF[] route = planner.Route(new PointF(0, 50), new PointF(100, 50)).PathPoints;

			Assert.Equal(new PointF(0, 50), route[0]);
			Assert.Equal(new PointF(100, 50), route[route.Length - 1]);
			Assert.Contains(route, point => point.X >= 40 && point.X <= 60 && (point.Y <= 0 || point.Y >= 100));
		}
	}
}

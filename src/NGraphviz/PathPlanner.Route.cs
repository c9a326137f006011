namespace NGraphviz
{
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

public partial class PathPlanner : IDisposable
{
	// Pathplan's POLYID_NONE: the end points lie in no obstacle.
	private const int NoPolygon = -1111;

	~PathPlanner()
	{
		Dispose();
	}

	/// <summary>
	/// Routes a smooth path of Bezier curves around the obstacles; null where none fits.
	/// </summary>
	public unsafe GraphicsPath Route(PointF start, PointF end)
	{
		Pxy_t from, to;
		from.x = start.X;
		from.y = start.Y;
		to.x = end.X;
		to.y = end.Y;

		Ppoly_t line, spline;
		Module.Pobspath(vis_path, from, NoPolygon, to, NoPolygon, &line);
		Pxy_t* slopes = stackalloc Pxy_t[2];
		int result = Module.Proutespline(barriers->edges, barriers->count, line, slopes, &spline);
		Module.freepoly(line);
		if (result == -1)
		{
			return null;
		}

		GraphicsPath path = new GraphicsPath();
		for (int i = 0; i + 3 < spline.pn; i += 3)
		{
			path.AddBezier(ToPoint(spline.ps[i]), ToPoint(spline.ps[i + 1]), ToPoint(spline.ps[i + 2]), ToPoint(spline.ps[i + 3]));
		}
		return path;
	}

	// Frees what BuildBarriers allocated; a second call does nothing.
	public unsafe void Dispose()
	{
		if (vis_path != null)
		{
			Module.Pobsclose(vis_path);
			vis_path = null;
		}
		if (polys != null)
		{
			for (int i = 0; i < polys_count; i++)
			{
				Module.freepoly(polys[i]);
			}
			Module.ReleaseMemory(polys);
			polys = null;
			polys_count = 0;
		}
		if (barriers != null)
		{
			Module.ReleaseMemory(barriers->edges);
			Module.ReleaseMemory(barriers);
			barriers = null;
		}
		GC.SuppressFinalize(this);
	}

	// Copies each obstacle's corners into polys, then builds the barriers and visibility graph.
	private unsafe void BuildBarriers(ICollection obstacles)
	{
		polys = (Ppoly_t*)Module.Allocate((uint)(obstacles.Count * sizeof(Ppoly_t)));
		foreach (GraphicsPath obstacle in obstacles)
		{
			PointF[] points = obstacle.PathPoints;
			Ppoly_t* poly = polys + polys_count;
			poly->ps = (Pxy_t*)Module.Allocate((uint)(points.Length * sizeof(Pxy_t)));
			poly->pn = points.Length;
			for (int i = 0; i < points.Length; i++)
			{
				poly->ps[i].x = points[i].X;
				poly->ps[i].y = points[i].Y;
			}
			polys_count++;
		}
		barriers = Module.Ppolybarriers2(polys, polys_count);
		vis_path = Module.Pobsopen2(polys, polys_count);
	}

	private static PointF ToPoint(Pxy_t point)
	{
		return new PointF((float)point.x, (float)point.y);
	}
}
}

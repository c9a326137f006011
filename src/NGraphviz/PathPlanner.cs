/*
 * Holds native polygon, barrier and visibility-configuration pointers for path planning. The
 * constructor rejects null obstacles, clears all four fields, then calls BuildBarriers.
 */
namespace NGraphviz
{
using System;
using System.Collections;
using System.Drawing.Drawing2D;

using NGraphviz.Wrapped;

public partial class PathPlanner
{
	private unsafe Ppoly_t* polys;
	private unsafe vconfig_s* vis_path;
	private int polys_count;
	private unsafe Pbarrier_t* barriers;

	public unsafe PathPlanner(ICollection obstacles)
	{
		if (obstacles == null)
		{
			throw new ArgumentNullException("obstacles");
		}

		polys = null;
		polys_count = 0;
		barriers = null;
		vis_path = null;
		
		BuildBarriers(obstacles);
	}
}
}

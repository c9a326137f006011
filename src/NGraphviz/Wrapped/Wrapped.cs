namespace NGraphviz.Wrapped
{
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;

/// <summary>
/// String pointer that handles marshaled pointers.
/// </summary>
internal class StringPtr : IDisposable
{
	/// <summary>
	/// Initializes a new instance of the <see cref="StringPtr"/> class.
	/// </summary>
	/// <param name="s">A managed string.</param>
	public StringPtr(string s)
	{
		// The string is copied into unmanaged memory as ANSI, so characters outside the code page
		// are lost in the conversion.
		IntPtr ptr = Marshal.StringToHGlobalAnsi(s);
		this.m_ptr = ptr;
	}
	
	/// <summary>
	/// Returns a pointer to the contained string.
	/// </summary>
	/// <returns>A pointer to the unmanaged ANSI copy of the string.</returns>
	public unsafe sbyte* ToSTR()
	{
		// The pointer stays valid only while this copy is held, and it is never freed here.
		return (sbyte*)this.m_ptr.ToPointer();
	}

	/// <summary>
	/// Frees the unmanaged copy of the string.
	/// </summary>
	public void Dispose()
	{
		Marshal.FreeHGlobal(this.m_ptr);
	}

	private IntPtr m_ptr;
}

public class Graphviz
{
	/// <summary>
	/// Renders a DOT file with dot to the output file in a format such as png, svg or plain.
	/// </summary>
	/// <returns>0 on success.</returns>
	public static unsafe int Dot(string input, string output, string format)
	{
		using (StringPtr inputPtr = new StringPtr(input), outputPtr = new StringPtr(output), formatPtr = new StringPtr(format))
		{
			return Module.dotnet_dot(inputPtr.ToSTR(), outputPtr.ToSTR(), formatPtr.ToSTR());
		}
	}

	/// <summary>
	/// Lays out DOT text with dot, adds each node's name and center to vertices and each edge's
	/// spline points to edges, and returns the graph's size; empty where the text does not parse.
	/// </summary>
	public static unsafe Size ReadLayout(string text, IDictionary vertices, IList edges)
	{
		dotpp.dot_size size;
		std.vertex_list vertexList;
		std.edge_list edgeList;
		Module.InitSize(&size);
		Module.InitVertexList(&vertexList);
		Module.InitEdgeList(&edgeList);
		using (StringPtr textPtr = new StringPtr(text))
		{
			Module.ReadLayout(textPtr.ToSTR(), &size, &vertexList, &edgeList);
		}

		// A list iterator holds its node, whose first link is the next node; the end is the head.
		std.vertex_list.const_iterator vertex, vertexEnd;
		Module.VertexListEnd(&vertexList, (std.vertex_list.iterator*)&vertexEnd);
		for (*(void**)&vertex = **(void***)&vertexEnd; Module.VertexIteratorsDiffer(&vertex, &vertexEnd); *(void**)&vertex = **(void***)&vertex)
		{
			dotpp.dot_vertex* value = Module.GetVertex(&vertex);
			vertices[new string(Module.GetStringChars(&value->name))] = new PointF((float)value->pos.x, (float)value->pos.y);
		}

		std.edge_list.const_iterator edge, edgeEnd;
		Module.EdgeListEnd(&edgeList, (std.edge_list.iterator*)&edgeEnd);
		for (*(void**)&edge = **(void***)&edgeEnd; Module.EdgeIteratorsDiffer(&edge, &edgeEnd); *(void**)&edge = **(void***)&edge)
		{
			std.vector* positions = &Module.GetEdge(&edge)->positions;
			std.vector.const_iterator position, positionsEnd;
			Module.PositionsEnd(positions, &positionsEnd);
			ArrayList points = new ArrayList();
			for (Module.PositionsBegin(positions, &position); Module.PositionIteratorsDiffer(&position, &positionsEnd); Module.NextPosition(&position))
			{
				dotpp.dot_pos* point = Module.GetPosition(&position);
				points.Add(new PointF((float)point->x, (float)point->y));
			}
			edges.Add(points.ToArray(typeof(PointF)));
		}

		Module.DestroyEdgeList(&edgeList);
		Module.DestroyVertexList(&vertexList);
		return new Size(size.width, size.height);
	}
}
}

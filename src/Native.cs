using System.Runtime.InteropServices;

// Module's native types, laid out as native/dotpp.c's structs with 8-byte pointers; native code
// fills their fields.
#pragma warning disable 0649

internal struct exception
{
}

internal struct _s__ThrowInfo
{
}

internal struct Pxy_t
{
	public double x;
	public double y;
}

internal unsafe struct Ppoly_t
{
	public Pxy_t* ps;
	public int pn;
}

internal struct Pedge_t
{
	public Pxy_t a;
	public Pxy_t b;
}

internal struct vconfig_s
{
}

// The barrier edges that Ppolybarriers2 returns, with their count.
internal unsafe struct Pbarrier_t
{
	public Pedge_t* edges;
	public int count;
}

namespace std
{
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct @string
	{
	}

	internal struct length_error
	{
	}

	internal struct logic_error
	{
	}

	// A list: a reserved slot, the head node, the size.
	[StructLayout(LayoutKind.Sequential, Size = 24)]
	internal struct vertex_list
	{
		[StructLayout(LayoutKind.Sequential, Size = 8)]
		internal struct iterator
		{
		}

		[StructLayout(LayoutKind.Sequential, Size = 8)]
		internal struct const_iterator
		{
		}
	}

	[StructLayout(LayoutKind.Sequential, Size = 24)]
	internal struct edge_list
	{
		[StructLayout(LayoutKind.Sequential, Size = 8)]
		internal struct iterator
		{
		}

		[StructLayout(LayoutKind.Sequential, Size = 8)]
		internal struct const_iterator
		{
		}
	}

	// A vector: a reserved slot, then first, last and end.
	[StructLayout(LayoutKind.Sequential, Size = 32)]
	internal struct vector
	{
		[StructLayout(LayoutKind.Sequential, Size = 8)]
		internal struct const_iterator
		{
		}
	}

	// A list node: two links, then its value.
	internal struct vertex_nodes
	{
		[StructLayout(LayoutKind.Sequential, Size = 40)]
		internal struct _Node
		{
		}
	}

	internal struct edge_nodes
	{
		[StructLayout(LayoutKind.Sequential, Size = 48)]
		internal struct _Node
		{
		}
	}
}

namespace dotpp
{
	internal struct dot_size
	{
		public int width;
		public int height;
	}

	internal struct dot_pos
	{
		public double x;
		public double y;
	}

	internal struct dot_vertex
	{
		public std.@string name;
		public dot_pos pos;
	}

	internal struct dot_edge
	{
		public std.vector positions;
	}
}

internal unsafe partial class Module
{
	public static std.vertex_nodes._Node* NewVertexListHead(std.vertex_list* list)
	{
		return (std.vertex_nodes._Node*)NewHead((uint)sizeof(std.vertex_nodes._Node));
	}

	public static std.edge_nodes._Node* NewEdgeListHead(std.edge_list* list)
	{
		return (std.edge_nodes._Node*)NewHead((uint)sizeof(std.edge_nodes._Node));
	}

	public static void ClearVertexList(std.vertex_list* list)
	{
		ClearList((byte*)list, false);
	}

	public static void ClearEdgeList(std.edge_list* list)
	{
		ClearList((byte*)list, true);
	}

	public static void DestroyEdge(dotpp.dot_edge* edge)
	{
		DestroyPositions(&edge->positions);
	}

	// A list's head node is linked to itself, as the head of an empty list is.
	private static byte* NewHead(uint size)
	{
		byte* head = (byte*)@new(size);
		*(byte**)head = head;
		*(byte**)(head + 8) = head;
		return head;
	}

	// Destroys each node's value and deletes the node, leaving the head linked to itself.
	private static void ClearList(byte* list, bool edges)
	{
		byte* head = *(byte**)(list + 8);
		for (byte* node = *(byte**)head; node != head; )
		{
			byte* next = *(byte**)node;
			if (edges)
			{
				DestroyEdgeNode((std.edge_nodes._Node*)node);
			}
			else
			{
				DestroyVertexNode((std.vertex_nodes._Node*)node);
			}
			@delete(node);
			node = next;
		}
		*(byte**)head = head;
		*(byte**)(head + 8) = head;
		*(long*)(list + 16) = 0;
	}
}

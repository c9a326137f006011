/*
 * Declares the native entry points used for DOT layout, rendering and polygon path routing, and
 * adds pointer helpers that read and write fixed byte offsets inside native size, list, vector and
 * string objects. A layout call has a fixed order. InitSize, InitVertexList and InitEdgeList
 * prepare caller-owned storage. ReadLayout fills it. The End, Begin, Next and Differ helpers walk
 * the results. DestroyEdgeList and DestroyVertexList free the nodes and the list heads.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal unsafe partial class Module
{
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void DestroyException(exception* error);

	/// <summary>
	/// Takes the string object itself; the caller keeps ownership of the storage that holds it.
	/// </summary>
	[DllImport("dotpp")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void DestroyString(std.@string* text);

	/// <summary>
	/// The returned characters live inside the native string, so copy them before that string is
	/// destroyed.
	/// </summary>
	[DllImport("dotpp")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern sbyte* GetStringChars(std.@string* text);

	/// <summary>
	/// Frees memory given out by the native side. ReadLayout's cleanup uses it to release list
	/// heads and position buffers.
	/// </summary>
	[DllImport("dotpp")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void delete(void* memory);

	[DllImport("dotpp")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void ReleaseMemory(void* memory);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void DestroyLengthError(std.length_error* error);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern std.@string* ConstructLengthError(std.length_error* error, std.@string* message);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void __CxxUnregisterExceptionObject(void* exceptionObject, int state);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int __CxxRegisterExceptionObject(void* exceptionPointers, void* storage);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void InitLengthError(sbyte* message, std.length_error* error);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SpecialName]
	[SuppressUnmanagedCodeSecurity]
	public static extern std.length_error* LengthErrorCtor(std.length_error* error, int value, int flags);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int __CxxQueryExceptionSize();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int __CxxDetectRethrow(void* exceptionPointers);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int __CxxExceptionFilter(void* exceptionPointers, void* type, int adjectives, void* handler);

	/// <summary>
	/// Passes three ANSI strings for input path, output path and format, and returns the native
	/// status code unchanged.
	/// </summary>
	[DllImport("dotpp")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int dotnet_dot(sbyte* input, sbyte* output, sbyte* format);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SpecialName]
	[SuppressUnmanagedCodeSecurity]
	public static extern std.@string* CopyString(std.@string* target, std.@string* source);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SpecialName]
	[SuppressUnmanagedCodeSecurity]
	public static extern exception* CopyException(exception* target, exception* source);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void _CxxThrowException(void* exceptionObject, _s__ThrowInfo* throwInfo);

	[DllImport("dotpp")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void* @new(uint size);

	/// <summary>
	/// The size and both lists must already be initialized, because results are written into the
	/// storage the caller passes in.
	/// </summary>
	[DllImport("dotpp")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void ReadLayout(sbyte* text, dotpp.dot_size* size, std.vertex_list* vertices, std.edge_list* edges);

	[DllImport("dotpp")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void Pobsclose(vconfig_s* config);

	/// <summary>
	/// Takes an array of polygons and its element count, and returns a native barrier array.
	/// </summary>
	[DllImport("dotpp")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern Pbarrier_t* Ppolybarriers2(Ppoly_t* polygons, int count);

	/// <summary>
	/// Builds a native configuration from the same polygon array and count; Pobspath reads it and
	/// Pobsclose releases it.
	/// </summary>
	[DllImport("dotpp")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern vconfig_s* Pobsopen2(Ppoly_t* polygons, int count);

	[DllImport("dotpp")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void* Allocate(uint size);

	[DllImport("dotpp")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void freepoly(Ppoly_t polygon);

	/// <summary>
	/// Writes its routed result through the output pointer and returns an int status.
	/// </summary>
	[DllImport("dotpp")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int Proutespline(Pedge_t* barriers, int barrierCount, Ppoly_t path, Pxy_t* endSlopes, Ppoly_t* output);

	/// <summary>
	/// Each endpoint is given with an int polygon argument next to it; the path found is written
	/// through the output pointer.
	/// </summary>
	[DllImport("dotpp")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int Pobspath(vconfig_s* config, Pxy_t start, int startPolygon, Pxy_t end, int endPolygon, Ppoly_t* output);

	/// <summary>
	/// Returns the characters of the native string stored 12 bytes into the error object. The
	/// pointer is only valid while that error exists.
	/// </summary>
	public static sbyte* LogicErrorWhat(std.logic_error* error)
	{
		return GetStringChars((std.@string*)((byte*)error + 12));
	}

	/// <summary>
	/// Zeros the two ints that ReadLayout later returns as width and height, so text that does not
	/// parse yields an empty Size.
	/// </summary>
	[SpecialName]
	public static dotpp.dot_size* InitSize(dotpp.dot_size* size)
	{
		*(int*)size = 0;
		*(int*)((byte*)size + 4) = 0;
		return size;
	}

	/// <summary>
	/// The first element pointer is the 8 bytes at offset 8; together with PositionsEnd this bounds
	/// the loop.
	/// </summary>
	public static std.vector.const_iterator* PositionsBegin(std.vector* positions, std.vector.const_iterator* iterator)
	{
		*(long*)iterator = *(long*)((byte*)positions + 8);
		return iterator;
	}

	/// <summary>
	/// The end pointer sits at offset 16. An empty vector has equal begin and end, so the loop does
	/// not run.
	/// </summary>
	public static std.vector.const_iterator* PositionsEnd(std.vector* positions, std.vector.const_iterator* iterator)
	{
		*(long*)iterator = *(long*)((byte*)positions + 16);
		return iterator;
	}

	/// <summary>
	/// Stores a fresh head node at offset 8 and a zero count at offset 16. This must run before
	/// ReadLayout and before DestroyVertexList, which deletes this head.
	/// </summary>
	[SpecialName]
	public static std.vertex_list* InitVertexList(std.vertex_list* list)
	{
		*(long*)((byte*)list + 8) = (long)NewVertexListHead(list);
		*(long*)((byte*)list + 16) = 0;
		return list;
	}

	public static void DestroyVertexList(std.vertex_list* list)
	{
		// Nodes are cleared while the head is still allocated; deleting the head first would leave
		// the clear walking freed memory.
		ClearVertexList(list);
		@delete((void*)*(long*)((byte*)list + 8));
		*(long*)((byte*)list + 8) = 0;
	}

	/// <summary>
	/// The end iterator is the head node itself: the walk starts at the head's first link and stops
	/// when it comes back around to the head.
	/// </summary>
	public static std.vertex_list.iterator* VertexListEnd(std.vertex_list* list, std.vertex_list.iterator* iterator)
	{
		*(long*)iterator = *(long*)((byte*)list + 8);
		return iterator;
	}

	[SpecialName]
	public static std.edge_list* InitEdgeList(std.edge_list* list)
	{
		*(long*)((byte*)list + 8) = (long)NewEdgeListHead(list);
		*(long*)((byte*)list + 16) = 0;
		return list;
	}

	public static void DestroyEdgeList(std.edge_list* list)
	{
		ClearEdgeList(list);
		@delete((void*)*(long*)((byte*)list + 8));
		*(long*)((byte*)list + 8) = 0;
	}

	public static std.edge_list.iterator* EdgeListEnd(std.edge_list* list, std.edge_list.iterator* iterator)
	{
		*(long*)iterator = *(long*)((byte*)list + 8);
		return iterator;
	}

	public static dotpp.dot_vertex* GetVertex(std.vertex_list.const_iterator* iterator)
	{
		// The node payload starts 16 bytes in, after the two link pointers.
		return (dotpp.dot_vertex*)(*(byte**)iterator + 16);
	}

	/// <summary>
	/// Two iterators are equal only when they hold the same node address; the return value is
	/// marshaled as one byte.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool VertexIteratorsDiffer(std.vertex_list.const_iterator* iterator, std.vertex_list.const_iterator* right)
	{
		return *(long*)iterator != *(long*)right;
	}

	public static dotpp.dot_edge* GetEdge(std.edge_list.const_iterator* iterator)
	{
		return (dotpp.dot_edge*)(*(byte**)iterator + 16);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static bool EdgeIteratorsDiffer(std.edge_list.const_iterator* iterator, std.edge_list.const_iterator* right)
	{
		return *(long*)iterator != *(long*)right;
	}

	public static dotpp.dot_pos* GetPosition(std.vector.const_iterator* iterator)
	{
		return *(dotpp.dot_pos**)iterator;
	}

	/// <summary>
	/// Each position element takes 16 bytes, so an iterator at address A moves to A + 16.
	/// </summary>
	public static std.vector.const_iterator* NextPosition(std.vector.const_iterator* iterator)
	{
		*(long*)iterator = *(long*)iterator + 16;
		return iterator;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static bool PositionIteratorsDiffer(std.vector.const_iterator* iterator, std.vector.const_iterator* right)
	{
		return *(long*)iterator != *(long*)right;
	}

	/// <summary>
	/// The buffer is deleted only when its pointer is non-zero. All three pointer fields are then
	/// zeroed, so a repeated call deletes nothing.
	/// </summary>
	public static void DestroyPositions(std.vector* positions)
	{
		ulong first = (ulong)(*(long*)((byte*)positions + 8));
		if (first != 0u)
		{
			@delete((void*)first);
		}
		*(long*)((byte*)positions + 8) = 0;
		*(long*)((byte*)positions + 16) = 0;
		*(long*)((byte*)positions + 24) = 0;
	}

	public static void DestroyVertexNode(std.vertex_nodes._Node* node)
	{
		// The vertex string is the payload at offset 16 of the node.
		std.@string* text = (std.@string*)((byte*)node + 16);
		DestroyString(text);
	}

	/// <summary>
	/// Edge nodes keep their payload at offset 16 like vertex nodes, and that payload is handed to
	/// DestroyEdge.
	/// </summary>
	public static void DestroyEdgeNode(std.edge_nodes._Node* node)
	{
		DestroyEdge((dotpp.dot_edge*)((byte*)node + 16));
	}

	/// <summary>
	/// Treats the start of the vertex as its string, so destroying the vertex means destroying that
	/// string.
	/// </summary>
	public static void DestroyVertex(dotpp.dot_vertex* vertex)
	{
		DestroyString((std.@string*)vertex);
	}
}

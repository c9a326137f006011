namespace NGraphviz.Wrapped
{
using System;
using System.Runtime.InteropServices;

/// <summary>
/// String pointer that handles marshaled pointers.
/// </summary>
internal class StringPtr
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

	private IntPtr m_ptr;
}

public class Graphviz
{
}
}

/*
 * Two value types that mirror native records. ColladaDatabaseNode holds a node handle, a
 * SceneNodeType and pointers to ANSI strings for its UID and name; SceneNodeUID pairs a scene node
 * handle with a COLLADA UID pointer. The string properties build a new managed string on each
 * read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public struct ColladaDatabaseNode
	{
		public IntPtr Node;
		IntPtr uid;
		IntPtr name;
		public SceneNodeType Type;

		public string UID { [MethodImpl(MethodImplOptions.NoInlining)]get { return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(uid); } }
		public string Name { [MethodImpl(MethodImplOptions.NoInlining)]get { return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(name); } }
		/// <summary>
		/// Children are fetched from ColladaDatabase for this Node handle on every read; nothing is
		/// cached in the struct.
		/// </summary>
		public IEnumerable<ColladaDatabaseNode> Children { [MethodImpl(MethodImplOptions.NoInlining)]get { return ColladaDatabase.GetNodeChildren(Node); } }
	}

	struct SceneNodeUID
	{
		public IntPtr SceneNode;
		IntPtr colladaUID;

		public string ColladaUID { [MethodImpl(MethodImplOptions.NoInlining)]get { return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(colladaUID); } }
	}
}

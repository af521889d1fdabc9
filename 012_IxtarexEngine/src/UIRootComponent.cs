using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	public abstract class UIRootComponent : SceneNodeComponent, IFastAccess
	{
		/// <summary>
		/// The "__Internal" library name looks these entry points up inside the running process
		/// image rather than a separate library, so the native side must be linked in. Cdecl must
		/// match the native declaration.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UIRootComponent_Construct")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private static extern IntPtr UIRootComponent_Construct();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UIRootComponent_CreateSceneNode_private")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private static extern IntPtr UIRootComponent_CreateSceneNode_private();

		/// <summary>
		/// Both arguments are raw native pointers passed through unchanged, and the managed side
		/// does not check them.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UIRootComponent_BindSceneNode")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private static extern void UIRootComponent_BindSceneNode(IntPtr self, IntPtr gameObject);

		protected bool shouldCreate;

		protected SWFFile swfFile;

		protected SWFFile SWFFile
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set { }
		}

		/// <summary>
		/// As a get-only auto-property, it can be assigned only from a constructor of this class.
		/// </summary>
		private Stage Stage
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get;
		}

		protected DisplayObjectContainer root;

		private string file;

		[FileName("GameSWF", "*.swf;*.ui")]
		public string File
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set { }
		}

		private string rootClassName;

		public string RootClassName
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set { }
		}

		public string RenderLayers
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set { }
		}

		public event EventHandler RootCreated;

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected internal virtual void CreateRoot() { }

		public event EventHandler RootDestroyed;

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		internal virtual void DestroyRoot() { }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected virtual void Advance() { }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void UpdateCreate() { }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public override void OnUpdate() { }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public override void OnEditorUpdate() { }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected override void OnDestroy() { }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public override void OnActivate() { }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public override void OnDeactivate() { }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected override void ConstructNative() { }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void BindSceneNode(IntPtr gameObject) { }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void HandleCallback(object x) { }

		/// <summary>
		/// Explicit interface implementation, so it is reachable only through an IFastAccess
		/// reference and not through a UIRootComponent variable.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value) { }

		/// <summary>
		/// Static with no initializer, so there is one map per declaring class, shared by all
		/// instances and null until assigned.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
	}
}

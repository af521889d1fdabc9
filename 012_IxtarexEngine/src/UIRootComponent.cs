/*
 * Hosts a Flash display tree as a scene-node component backed by a native object. Setting File or
 * RootClassName only marks the root for rebuilding. The next OnUpdate or OnEditorUpdate disposes
 * the old root, raising RootDestroyed. It then builds a new root from the file's exported symbol,
 * the named type or a plain Sprite, raising RootCreated. Activation shows or hides the root, and
 * destroying the component disposes it. ConstructNative creates the native counterpart, and
 * BindSceneNode attaches it to a scene node.
 */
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
		/// The native functions are resolved from the running process itself, through the
		/// "__Internal" library name.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UIRootComponent_Construct")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private static extern IntPtr UIRootComponent_Construct();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UIRootComponent_CreateSceneNode_private")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private static extern IntPtr UIRootComponent_CreateSceneNode_private();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UIRootComponent_BindSceneNode")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private static extern void UIRootComponent_BindSceneNode(IntPtr self, IntPtr gameObject);

		/// <summary>
		/// Dirty flag read by UpdateCreate; both the File and RootClassName setters raise it.
		/// </summary>
		protected bool shouldCreate;

		protected SWFFile swfFile;

		protected SWFFile SWFFile
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set { swfFile = value; }
		}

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
			// Assigning the same path again still forces a full rebuild on the next update.
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set { file = value; shouldCreate = true; }
		}

		private string rootClassName;

		public string RootClassName
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set { rootClassName = value; shouldCreate = true; }
		}

		public string RenderLayers
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set { }
		}

		public event EventHandler RootCreated;

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected internal virtual void CreateRoot()
		{
			// The root is the file's instance of the root class; else an instance of the class that
			// RootClassName names (the game's UI root), or a plain sprite, which draws what it holds,
			// when none is named.
			root = LoadRoot();
			if (root == null)
			{
				// The named type must derive from DisplayObjectContainer and have a public
				// parameterless constructor; otherwise the cast or Activator.CreateInstance
				// throws.
				Type rootType = string.IsNullOrEmpty(rootClassName) ? null : PropertyReference.SearchForType(rootClassName);
				root = rootType != null ? (DisplayObjectContainer)Activator.CreateInstance(rootType) : new Sprite();
			}
			// Raised for every new root, the fallback Sprite included.
			RootCreated?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// An instance of the root class exported by the file; none when no file is set, when the
		/// file cannot be read (logged) or when it exports no such class.
		/// </summary>
		private DisplayObjectContainer LoadRoot()
		{
			if (string.IsNullOrEmpty(file))
				return null;
			try
			{
				swfFile = FlashEngine.Initialize().GetFile(file);
			}
			catch (Exception e) when (e is IOException || e is InvalidOperationException || e is UnauthorizedAccessException)
			{
				Ixtarex.Logs.Log.Error("UI", "The UI movie '" + file + "' could not be loaded: " + e.Message, e);
				return null;
			}
			// swfFile now holds the newly loaded file; when loading fails, the assignment is
			// skipped and the previous file stays.
			if (swfFile.symbolMapping != null && swfFile.definitions != null)
			{
				foreach (var symbol in swfFile.symbolMapping)
				{
					// The first symbol whose exported name equals RootClassName wins. If its
					// instance is not a container, the as cast yields null and CreateRoot falls
					// back to searching for the type.
					if (symbol.Value == rootClassName && swfFile.definitions.TryGetValue(symbol.Key, out var definition))
						return definition.CreateInstance() as DisplayObjectContainer;
				}
			}
			return null;
		}

		public event EventHandler RootDestroyed;

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		internal virtual void DestroyRoot()
		{
			// Repeated calls are harmless: once the root is cleared, later calls return without
			// raising RootDestroyed again.
			if (root == null)
				return;
			root.Dispose();
			root = null;
			RootDestroyed?.Invoke(this, EventArgs.Empty);
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected virtual void Advance() { }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void UpdateCreate()
		{
			// A new file or root class rebuilds the root on the next update.
			if (!shouldCreate)
				return;
			// The flag is cleared before rebuilding, so if CreateRoot throws, no retry happens
			// until File or RootClassName is set again.
			shouldCreate = false;
			DestroyRoot();
			CreateRoot();
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public override void OnUpdate()
		{
			// Rebuilding runs first, so Advance always sees the root built for the current
			// settings.
			UpdateCreate();
			Advance();
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public override void OnEditorUpdate()
		{
			// In the editor the root is rebuilt but never advanced.
			UpdateCreate();
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected override void OnDestroy()
		{
			DestroyRoot();
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public override void OnActivate()
		{
			// Activation can arrive before the first update has built a root, hence the null
			// check.
			if (root != null)
				root.Visible = true;
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public override void OnDeactivate()
		{
			if (root != null)
				root.Visible = false;
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected override void ConstructNative()
		{
			self = UIRootComponent_Construct();
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void BindSceneNode(IntPtr gameObject)
		{
			// Passes CachedPointer as the native instance pointer rather than reading self
			// directly.
			UIRootComponent_BindSceneNode(CachedPointer, gameObject);
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void HandleCallback(object x) { }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value) { FastAccess.SetFastValue<UIRootComponent>(__FastAccessMap, this, token, level, value); }

		private static Dictionary<FastTokenKey, int> __FastAccessMap;
	}
}

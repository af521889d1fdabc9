/*
 * Defines attribute classes that components carry to describe themselves: a path and flags for the
 * component catalogue, an editor-only mark, a headless-mode flag and a checksum mark. The classes
 * only store the values their constructors receive.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Carries one flag; for example the device event dispatcher is marked
	/// KeepInHeadlessMode(false).
	/// </summary>
	public class KeepInHeadlessModeAttribute : Attribute
	{
		private bool keep;

		public bool Keep
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return keep; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { keep = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public KeepInHeadlessModeAttribute(bool keep)
		{
			Keep = keep;
		}
	}

	public class EditorOnlyAttribute : Attribute
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public EditorOnlyAttribute()
		{
		}
	}

	public class PassCheckSumAttribute : Attribute
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PassCheckSumAttribute()
		{
		}
	}

	/// <summary>
	/// CategoryAndName is a slash-separated path such as "Graphics/Geometry/Box Wireframe"; the
	/// error component uses "Error" with hidden set to true.
	/// </summary>
	public class ComponentAttribute : Attribute
	{
		private string categoryAndName;
		private bool hidden;
		/// <summary>
		/// No constructor sets this field, so DefaultIcon always reads null.
		/// </summary>
		private string defaultIcon;
		private bool autoCreate;

		public string CategoryAndName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return categoryAndName; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { categoryAndName = value; }
		}

		public bool Hidden
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return hidden; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { hidden = value; }
		}

		public string DefaultIcon
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return defaultIcon; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { defaultIcon = value; }
		}

		/// <summary>
		/// True for a component that the world creates itself.
		/// </summary>
		public bool AutoCreate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return autoCreate; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { autoCreate = value; }
		}

		/// <summary>
		/// All optional flags default to false, so [Component("Editor/Snap", false)] sets only the
		/// path.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ComponentAttribute(string categoryAndName, bool hidden = false, bool autoCreate = false, bool isSingleton = false, bool isPrototypable = false)
		{
			CategoryAndName = categoryAndName;
			Hidden = hidden;
			AutoCreate = autoCreate;
			IsSingleton = isSingleton;
			IsPrototypable = isPrototypable;
		}

		/// <summary>
		/// True for a component of which a world holds one.
		/// </summary>
		public bool IsSingleton { get; private set; }

		/// <summary>
		/// True for a component that a prototype may carry.
		/// </summary>
		public bool IsPrototypable { get; private set; }
	}
}

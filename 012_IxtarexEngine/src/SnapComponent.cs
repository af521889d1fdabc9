/*
 * Editor-only component holding snap settings: a point type that starts as VERTEX and a radius
 * that starts at 25. Both properties are write-only, and the IntPtr constructor ignores its
 * argument and acts like the parameterless one.
 */
using Ixtarex.Aspects;
using Ixtarex.Util;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	[Component("Editor/Snap", false)]
	[EditorOnly]
	public class SnapComponent : Component, Aspects.IFastAccess
	{
		private SnapPointType PointType_ = SnapPointType.VERTEX;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SnapComponent() : base()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SnapComponent(System.IntPtr unused) : base()
		{

		}

		public SnapPointType PointType { [MethodImpl(MethodImplOptions.NoInlining)] set { PointType_ = value; } }

		private float Radius_ = 25.0f;
		/// <summary>
		/// Carries the Radius attribute; values are stored as given, with no range check.
		/// </summary>
		[Radius]
		public float Radius { [MethodImpl(MethodImplOptions.NoInlining)] set { Radius_ = value; } }

		//--------------------------------------------
		#region FastAccess

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Aspects.IFastAccess.SetFastValue( int token, int level, object value )
		{
		}

		#endregion
		//--------------------------------------------
	}
}

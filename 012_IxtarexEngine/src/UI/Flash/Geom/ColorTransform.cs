using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Flash.Geom
{
	/// <summary>
	/// ExpandableObjectConverter lets a property grid show the members as expandable
	/// sub-properties.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[FastAccess]
	public struct ColorTransform : IFastAccess
	{
		/// <summary>
		/// Each channel as (multiplier, offset): the drawn value is value * x + y.
		/// </summary>
		public Vector2 r;
		public Vector2 g;
		public Vector2 b;
		public Vector2 a;

		/// <summary>
		/// The transform that changes nothing.
		/// </summary>
		public static readonly ColorTransform Default;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ColorTransform(Vector2 r, Vector2 g, Vector2 b, Vector2 a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		/// <summary>
		/// Sets the alpha multiplier.
		/// </summary>
		public float Alpha
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				a = new Vector2(value, a.y);
			}
		}

		/// <summary>
		/// data holds the red, green, blue and alpha multipliers, then the four offsets.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ColorTransform(float[] data)
		{
			r = new Vector2(data[0], data[4]);
			g = new Vector2(data[1], data[5]);
			b = new Vector2(data[2], data[6]);
			a = new Vector2(data[3], data[7]);
		}

		/// <summary>
		/// The ActionScript form: the red, green, blue and alpha multipliers, then the offsets, which
		/// default to 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ColorTransform(float redMultiplier, float greenMultiplier, float blueMultiplier, float alphaMultiplier,
			float redOffset = 0, float greenOffset = 0, float blueOffset = 0, float alphaOffset = 0)
		{
			r = new Vector2(redMultiplier, redOffset);
			g = new Vector2(greenMultiplier, greenOffset);
			b = new Vector2(blueMultiplier, blueOffset);
			a = new Vector2(alphaMultiplier, alphaOffset);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static ColorTransform()
		{
			Default = new ColorTransform(new Vector2(1, 0), new Vector2(1, 0), new Vector2(1, 0), new Vector2(1, 0));
		}

		/// <summary>
		/// This is an explicit interface implementation, so it can only be called through an
		/// IFastAccess reference.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	
		/// <summary>
		/// The four multipliers as a colour (1 is 255).
		/// </summary>
		public Color32 Mult { get { return new Color32(r.x, g.x, b.x, a.x); } }

		/// <summary>
		/// The four offsets as a colour (1 is 255).
		/// </summary>
		public Color32 Add { get { return new Color32(r.y, g.y, b.y, a.y); } }
}
}

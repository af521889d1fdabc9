/*
 * Extension methods that push one render-state value or one named shader parameter onto every
 * material in a sequence. Each method calls ForEach on the sequence with a lambda that writes the
 * same value to each material, so all materials end up sharing that setting. The methods share no
 * state and need no call order, except that a later call on the same property replaces an earlier
 * value.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	public static class IMaterialProviderExtension
	{
		/// <summary>
		/// NoInlining keeps each of these helpers as a separate JIT-compiled call rather than being
		/// folded into its caller; every method here carries the same attribute.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetBlendMode(this IEnumerable<Material> materials, BlendMode value)
		{
			// The sequence is walked once for this call. An empty sequence changes nothing.
			materials
				.ForEach(m => m.BlendMode = value);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetCullMode(this IEnumerable<Material> materials, CullMode value)
		{
			materials
				.ForEach(m => m.CullMode = value);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetDepthTestEnabled(this IEnumerable<Material> materials, bool value)
		{
			materials
				.ForEach(m => m.DepthTestEnabled = value);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetDepthWriteEnabled(this IEnumerable<Material> materials, bool value)
		{
			materials
				.ForEach(m => m.DepthWriteEnabled = value);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetDepthFunction(this IEnumerable<Material> materials, CompareFunction value)
		{
			materials
				.ForEach(m => m.DepthFunction = value);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetPolygonMode(this IEnumerable<Material> materials, PolygonMode value)
		{
			materials
				.ForEach(m => m.PolygonMode = value);
		}
		/// <summary>
		/// The overloads differ only in the value type they forward to Material.Set; the float one
		/// is documented below.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetParameter(this IEnumerable<Material> materials, string name, float value)
		{
			// Every material gets the same name and value. What happens on a material without that
			// parameter is decided by Material.Set.
			materials
				.ForEach(m => m.Set(name, value));
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetParameter(this IEnumerable<Material> materials, string name, Vector2 value)
		{
			materials
				.ForEach(m => m.Set(name, value));
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetParameter(this IEnumerable<Material> materials, string name, Vector3 value)
		{
			materials
				.ForEach(m => m.Set(name, value));
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetParameter(this IEnumerable<Material> materials, string name, Color value)
		{
			materials
				.ForEach(m => m.Set(name, value));
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetParameter(this IEnumerable<Material> materials, string name, Color32 value)
		{
			materials
				.ForEach(m => m.Set(name, value));
		}
		/// <summary>
		/// The single Texture value given is passed to every material in the sequence.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetParameter(this IEnumerable<Material> materials, string name, Texture value)
		{
			materials
				.ForEach(m => m.Set(name, value));
		}
	}
}

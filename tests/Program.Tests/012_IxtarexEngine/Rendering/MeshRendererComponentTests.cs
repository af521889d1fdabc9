/*
 * Checks that MeshRendererComponent adds a mesh's native node to its native renderer once and
 * clears the renderer's list when the last mesh is removed. Both native entry points are routed to
 * callbacks that record into drawn.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Engine;
using Program.Tests.Physics;
using Xunit;

namespace Program.Tests.Engine
{
	/// <summary>
	/// A mesh renderer hands the meshes it draws to its native renderer's list.
	/// </summary>
	public unsafe class MeshRendererComponentTests
	{
		/// <summary>
		/// Keyed by native renderer pointer; static and locked because the unmanaged callbacks
		/// cannot capture state.
		/// </summary>
		static readonly Dictionary<IntPtr, List<IntPtr>> drawn = new Dictionary<IntPtr, List<IntPtr>>();

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void AddMesh(IntPtr self, IntPtr mesh)
		{
			lock (drawn)
			{
				if (!drawn.ContainsKey(self))
					drawn[self] = new List<IntPtr>();
				drawn[self].Add(mesh);
			}
		}

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void ClearMeshes(IntPtr self)
		{
			// Replaces rather than removes, so a cleared renderer still has an entry.
			lock (drawn)
				drawn[self] = new List<IntPtr>();
		}

		public MeshRendererComponentTests()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
		}

		[Fact]
		public void AnAddedMeshIsDrawnOnceAndTheLastRemovedIsTakenOffTheNativeRenderer()
		{
			// Both overrides are cleared in finally so they do not outlive this test.
			StandInOverrides.Set("MeshRendererComponent_AddMesh_private", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, IntPtr, void>)&AddMesh);
			StandInOverrides.Set("MeshRendererComponent_ClearMeshes_private", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, void>)&ClearMeshes);
			try
			{
				var tile = new GameObject("tile");
				var renderer = tile.AddComponent<MeshRendererComponent>();
				IntPtr native = ((INativeReference)renderer).Self;
				var mesh = tile.AddComponent<MeshComponent>();
				IntPtr meshNode = ((INativeReference)mesh).Self;
				renderer.AddMesh(mesh);
				// Added once, though the mesh already has its native node.
				lock (drawn)
					Assert.Equal(new[] { meshNode }, drawn[native]);

				renderer.RemoveMesh(mesh);

				// AddMesh only appends, so an empty list here can come only from ClearMeshes.
				lock (drawn)
					Assert.Empty(drawn[native]);
			}
			finally
			{
				StandInOverrides.Set("MeshRendererComponent_AddMesh_private", IntPtr.Zero);
				StandInOverrides.Set("MeshRendererComponent_ClearMeshes_private", IntPtr.Zero);
			}
		}
	}
}

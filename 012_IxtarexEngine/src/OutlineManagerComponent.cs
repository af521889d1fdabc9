/*
 * Keeps a per-component map from meshes to outline settings and passes each entry to
 * SetupMaterials. AddOutline and RemoveOutline edit the map and call SetupMaterials with enable
 * true or false; AddOutline makes its call only while Active. OnActivate and OnDeactivate re-run
 * SetupMaterials over every recorded mesh and attach or detach the world's component-removed
 * handler, through which a mesh leaving the world loses its outline. The render technique is
 * static and so shared by all instances; token 40 of IFastAccess also sets it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Logs;
using Newtonsoft.Json.Serialization;

namespace Ixtarex.Engine
{
	[KeepInHeadlessMode (false)]
	[Component("Graphics/Outline", autoCreate:true)]
	public class
	OutlineManagerComponent
	:	Component
	,	IFastAccess
	{
		#region SOutlineInfo
		public
		class
		SOutlineInfo
		{
			#region Data

			public static
			readonly
			SOutlineInfo
			Default	= new SOutlineInfo(Color.White);

			bool
			depthTestEnabled;

			float
			width;

			bool
			isDirty;

			#endregion // Data

			#region Methods

			/// <summary>
			/// Because the constructor assigns through the property setters rather than the fields,
			/// a new instance starts with isDirty set.
			/// </summary>
			[MethodImpl (MethodImplOptions.NoInlining)]
			public
			SOutlineInfo (
				Color		color			,
				bool		depthTestEnabled=true,
				float		width			=1f
			)
			{
				this.Color				= color;
				this.DepthTestEnabled	= depthTestEnabled;
				this.Width				= width;
			}

			#endregion // Methods

			#region Properties

			public
			Color
			Color
			{
				[MethodImpl (MethodImplOptions.NoInlining)]
				set { this.isDirty = true; }
			}

			public
			bool
			DepthTestEnabled
			{
				[MethodImpl (MethodImplOptions.NoInlining)]
				set { this.isDirty = true; }
			}

			public
			float
			Width
			{
				[MethodImpl (MethodImplOptions.NoInlining)]
				set { this.isDirty = true; }
			}

			public
			bool
			IsDirty
			{
				// The other setters always raise the flag, but this one writes the given value, so
				// it is the only setter that can clear it.
				[MethodImpl (MethodImplOptions.NoInlining)]
				set { this.isDirty = value; }
			}

			#endregion // Properties
		}
		#endregion
		#region OutlineRenderTech
		public
		enum
		OutlineRenderTech
		{
			ViewDependent,
			Stencil
		}
		#endregion

		#region Data

		/// <summary>
		/// Static, so one technique applies to every outline manager; both RenderTech and token 40
		/// in SetFastValue write it.
		/// </summary>
		static
		OutlineRenderTech
		renderTech;

		float
		viewDependentOutlineScale;

		const
		int
		OutlineStencilBitIndex
		=	0;
			

		Dictionary <MeshComponent, SOutlineInfo>
		OutlinedMeshes;

		#endregion // Data

		#region Methods

		[MethodImpl (MethodImplOptions.NoInlining)]
		public
		OutlineManagerComponent ()
		{
			OutlinedMeshes = new Dictionary <MeshComponent, SOutlineInfo> ();
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected override
		void
		OnDestroy ()
		{
			RemoveAllOutlines ();
		}


		/// <summary>
		/// A mesh removed from the world loses its outline.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		void
		World_AnyComponentRemoved (object sender, ComponentListItemArgs e)
		{
			// Other component types are ignored, and RemoveOutline does nothing for a mesh that
			// has no outline.
			if (e.Component is MeshComponent mesh)
				RemoveOutline (mesh);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void
		Update (
			bool		enable
		)
		{
			if (World != null)
			{
				// Unsubscribing before subscribing means repeated activation attaches the handler
				// exactly once, and with enable false it stays detached. Without a World only this
				// step is skipped.
				World.AnyComponentRemoved -= World_AnyComponentRemoved;
				if (enable)
					World.AnyComponentRemoved += World_AnyComponentRemoved;
			}
			foreach (var it in OutlinedMeshes)
				SetupMaterials (it.Key, it.Value, enable);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public override
		void
		OnActivate ()
		{
			// Impacted components : Mesh

			Update (enable: true);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public override
		void
		OnDeactivate ()
		{
			// Impacted components : Mesh

			Update (enable: false);
		}

		#region Methods[Public]

		public static
		OutlineRenderTech
		RenderTech
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			set
			{
				renderTech = value;
			}
		}

		public
		float
		ViewDependentOutlineScale
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			set
			{
				viewDependentOutlineScale = value;
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public
		void
		AddOutline (
			MeshComponent		mesh	,
			SOutlineInfo		info
		)
		{
			// The indexer overwrites, so adding a mesh twice keeps only the newer info. While
			// inactive the mesh is only recorded, and OnActivate applies it later.
			OutlinedMeshes[mesh] = info;
			if (Active)
				SetupMaterials (mesh, info, enable: true);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public
		void
		RemoveOutline (
			MeshComponent		mesh
		)
		{
			SOutlineInfo info;
			// An unknown mesh is a no-op, and its entry is removed before SetupMaterials runs.
			if (OutlinedMeshes.TryGetValue (mesh, out info))
			{
				OutlinedMeshes.Remove (mesh);
				SetupMaterials (mesh, info, enable: false);
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public
		void
		RemoveAllOutlines ()
		{
			foreach (var it in OutlinedMeshes)
				SetupMaterials (it.Key, it.Value, enable: false);
			// Cleared only after the loop, because changing a Dictionary while enumerating it
			// makes the enumerator throw.
			OutlinedMeshes.Clear ();
		}
		#endregion // Methods[Public]

		#region Methods[Private]
		[MethodImpl (MethodImplOptions.NoInlining)]
		void
		SetupMaterials (
			MeshComponent		mesh	,
			SOutlineInfo		info	,
			bool				enable
		)
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		static
		void
		SetupRenderLayers (
			MeshComponent		mesh,
			bool				enable
		)
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public override
		void
		OnBeforeRender (
			RenderInfo					renderInfo
		)
		{

		}
		#endregion // Methods[Private]

		#endregion // Methods

		static OutlineManagerComponent ()
		{
			__FastAccessMap = new Dictionary <FastTokenKey, int>
			{
				{ new FastTokenKey(4115, 1), 40 }
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue
		(
			int			token	,
			int			level	,
			object		value
		)
		{
			switch (token)
			{
			// Unboxes value into the static renderTech, so the change reaches every instance; any
			// other token throws with the token and level in the message.
			case 40: renderTech = (OutlineRenderTech)value; break;
			default: throw new Exception ("Fast access token not handled : " + token + " (level=" + level + ")");
			}
		}

		static
		Dictionary <FastTokenKey, int>
		__FastAccessMap;
	}
}

/*
 * Animates materials by stepping through a numbered series of textures. Setting TextureFileName
 * scans that file's folder for names containing a number, loads them in numeric order and releases
 * the previous set. Each update advances time, works out the current frame, the next frame and a
 * blend factor, and writes them into three named material parameters. OnDestroy releases every
 * loaded texture.
 */
using Ixtarex.Logs;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace Ixtarex.Engine
{
	[Component("Animation/Texture Loop", false)]
	[KeepInHeadlessMode( false )]
	public partial class TextureLoopComponent : Component
	{
		#region Private fields

		/// <summary>
		/// Names of the material parameters for the current-frame texture, the next-frame texture
		/// and the Vector3 blend factor.
		/// </summary>
		private string textureParameterName;
		private string nextTextureParameterName;
		private string factorParameterName;

		private IEnumerable<IMaterialProvider> materialProviders;

		private string textureFileName;

		private List<Texture> textures;

		private int currentFrameIndex;
		private int nextFrameIndex;
		private float frameFactor;

		/// <summary>
		/// Shared by all instances and created on the first load; it matches the first run of
		/// digits in a file name.
		/// </summary>
		private static Regex regex;

		#endregion

		#region Public methods

		public TextureLoopComponent()
		{

		}

		#endregion

		#region Properties

		public string TextureParameterName { set { textureParameterName = value; } }

		public string NextTextureParameterName { set { nextTextureParameterName = value; } }

		public string FactorParameterName { set { factorParameterName = value; } }

		[FileName( "Textures", "*.tga" )]
		public string TextureFileName
		{
			set
			{
				textureFileName = value;
				LoadTextures( value );
			}
		}

		/// <summary>
		/// Setting a length also switches the loop mode to Time.
		/// </summary>
		public Time Length { set{ mode = LoopMode.Time; length = value; } }

		#endregion

		#region Update method

		public override void OnEditorUpdate()
		{
			Update();
		}
		public override void OnUpdate()
		{
			Update();
		}

		protected override void OnDestroy()
		{
			// The list is cleared after release, so a second call releases nothing.
			if (textures != null)
			{
				for (int i = 0; i < textures.Count; ++i)
				{
					m_AssetManager.ReleaseTexture( textures[ i ].FileName );
				}
				textures.Clear();
			}
		}

		#endregion

		#region Private methods

		private void Update( Time delta )
		{
			time += delta;

			UpdateParameters();
		}

		private void UpdateParameters()
		{
			if( textures == null || textures.Count == 0 )
				return;

			UpdateTexture();

			// Each parameter's first list entry is cast to TextureProperty or Vector3Property, so
			// the named parameters must have those types.
			for( int i = 0, count = materials.Count; i < count; ++i )
			{
				m_AssetManager.ModifiyMaterialpropertyList( materials[i], textureParameterName, s => { ( (TextureProperty)( s.GetList()[0] ) ).SetTexture( textures[currentFrameIndex] ); } );
				m_AssetManager.ModifiyMaterialpropertyList( materials[i], nextTextureParameterName, s => { ( (TextureProperty)( s.GetList()[0] ) ).SetTexture( textures[nextFrameIndex] ); } );
				m_AssetManager.ModifiyMaterialpropertyList( materials[i], factorParameterName, s => { ( (Vector3Property)( s.GetList()[0] ) ).Value = new Vector3( frameFactor, frameFactor, frameFactor ); } );
			}
		}

		private void UpdateTexture()
		{
			// Time is scaled by the frame count. With 4 textures and time 0.6, the scaled value is
			// 2.4: current 2, next 3, factor 0.4. At 0.9 it is 3.6: current 3, next wraps to 0,
			// factor 0.6. Only the next index wraps, so time must stay below 1.
			currentFrameIndex = (int)( time * textures.Count );
			nextFrameIndex = ( ( currentFrameIndex + 1 ) % textures.Count );
			frameFactor = (float)( ( time * textures.Count ) % 1.0 );
		}

		private void LoadTextures( string pattern )
		{
			if( !string.IsNullOrEmpty( pattern ) )
			{
				// Only the folder of the given path is used; its file part plays no role in the
				// match.
				string folder = Path.GetDirectoryName( pattern );
				if( Directory.Exists( folder ) )
				{
					string[] files = Directory.GetFiles( folder );

					if( regex == null )
					{
						regex = new Regex( "[0-9]+" );
					}

					// Sorting by the parsed number puts 2 before 10. A later file with the same
					// number replaces the earlier one.
					var matching = new SortedDictionary<int, string>();

					foreach( string file in files )
					{
						// "fire_012.tga" gives 12; names without digits are skipped.
						var result = regex.Match( Path.GetFileName( file ) );

						if ( !result.Success )
							continue;

						int index = int.Parse( result.Value );
						matching[index] = file;
					}

					// Old textures are released only once the folder exists, so a missing folder
					// keeps the previous set.
					if( textures != null )
					{
						for( int i = 0; i < textures.Count; ++i )
						{
							m_AssetManager.ReleaseTexture( textures[i].FileName );
						}
					}

					textures = new List<Texture>();

					foreach( string file in matching.Values )
					{
						// Only the bare file name after the last '/', or else the last '\',
						// reaches the asset manager. A path with neither separator is skipped.
						int index = file.LastIndexOf( '/' );

						if( index == -1 )
						{
							index = file.LastIndexOf( '\\' );

							if( index == -1 )
								continue;
						}

						string cpy = file.Substring( index + 1 );
						textures.Add( m_AssetManager.GetTexture( cpy ) );
					}
				}
			}
		}

		#endregion

		#region Config

		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap = new Dictionary<Ixtarex.Aspects.FastTokenKey, int>
		{
			{Ixtarex.Aspects.FastTokenKey.Compute("Name", -1), 0},
			{Ixtarex.Aspects.FastTokenKey.Compute("SpyName", 0), 1},
			{Ixtarex.Aspects.FastTokenKey.Compute("Active", -2), 2},
			{Ixtarex.Aspects.FastTokenKey.Compute("KeepInHeadlessMode", -3), 3},
			{Ixtarex.Aspects.FastTokenKey.Compute("Active", 0), 4},
			{Ixtarex.Aspects.FastTokenKey.Compute("TextureParameterName", 0), 5},
			{Ixtarex.Aspects.FastTokenKey.Compute("NextTextureParameterName", 0), 6},
			{Ixtarex.Aspects.FastTokenKey.Compute("FactorParameterName", 0), 7},
			{Ixtarex.Aspects.FastTokenKey.Compute("TextureFileName", 0), 8},
			{Ixtarex.Aspects.FastTokenKey.Compute("Length", 0), 9}
		};

		#endregion
	}
}
#pragma warning restore

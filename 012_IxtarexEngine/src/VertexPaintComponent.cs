/*
 * Saves and restores per-vertex colours for a set of meshes in a text file. OnStart gathers the
 * mesh components from buf. Save writes two lines per mesh: its full node name, then its colours
 * as '|'-separated ARGB strings. It then reassigns each mesh's Filename. The scene-loaded handler
 * reads the file back and applies each mesh's colour line through the asset manager.
 */
using Ixtarex.Util;
using Ixtarex.Templates;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Ixtarex.Engine
{
	[Component("Graphics/Vertex Paint", false)]
	public partial class VertexPaintComponent : Component
	{
		#region Private fields

		private string filename;

		private List<MeshComponent> meshComponent;

		#endregion

		#region Properties

		/// <summary>
		/// MustExist is false because Save can create the file.
		/// </summary>
		[FileName( "Vertex color", "*.vc", MustExist = false )]
		public string Filename { set { filename = value; } }

		[TemplateIgnore( true )]
		[System.ComponentModel.Browsable( false )]
		public List<MeshComponent> PaintedMesh { set { meshComponent = value; } }

		#endregion

		#region Inner classes

		private struct VertexColorData
		{
			private string path;
			private string colors;

			public string Path { set { path = value; } }
			public string Colors { set { colors = value; } }
		}

		#endregion

		#region Public methods

		public VertexPaintComponent()
		{

		}

		#endregion

		#region MonoBehaviour methods

		public override void OnStart()
		{
			MeshComponent[] meshes = buf.GetComponents<MeshComponent>().ToArray();
			// The setter replaces the list, sized to the number of meshes found.
			PaintedMesh = new List<MeshComponent>( meshes.Length );

			for( int i = 0, count = meshes.Length; i < count; ++i )
			{
				meshComponent.Add( meshes[i] );
			}
		}

		public override void OnStop()
		{
		}

		public void Scene_LoadedScene( object sender, EventArgs e )
		{
			InitMeshVertexColor();
		}

		#endregion

		#region Private methods

		private void InitMeshVertexColor()
		{
			// A missing file leaves all meshes unchanged.
			if( !File.Exists( filename ) )
				return;

			string[] lines = File.ReadAllLines( filename );

			for( int i = 0, count = meshComponent.Count; i < count; ++i )
			{
				string key = meshComponent[i].node.Fullname();

				// The search resumes after the last match, so meshes must appear in the file in
				// list order. A mesh whose key sits only before that point is not found.
				int start = r_LastFoundLine;
				for( int j = start, count2 = lines.Length ; j < count2; ++j )
				{
					if( key == lines[j] )
					{
						string[] rawCol = lines[j + 1].Split( '|' );
						m_AssetManager.ModiyVertexcolorMesh( meshComponent[i].Filename, rawCol );

						// Skips past both the key line and its colour line.
						r_LastFoundLine = j + 2;
						break;
					}
				}
			}
		}

		#endregion

		#region Public methods

		[Verb( "Save" )]
		public void Save()
		{
			if( meshComponent != null && meshComponent.Count > 0 )
			{
				// Key and colour lines alternate, two per mesh.
				string[] lines = new string[meshComponent.Count * 2];
				for( int i = 0, count = meshComponent.Count; i < count; ++i )
				{
					string key = meshComponent[i].node.Fullname();
					ColorUByte4[] val = m_AssetManager.GetMeshVertexColours( meshComponent[i].Filename );
					string buffer = "";

					if( val != null )
					{
						// Separators go between entries only, so three colours give "c0|c1|c2".
						int length = val.Length - 1;

						for( var j = 0; j < length; j++ )
						{
							buffer += val[j].ToArgbString() + "|";
						}

						buffer += val[length].ToArgbString();
					}
					else
					{
						// A mesh with no colour array gets this single colour.
						buffer += "FF27E7A3"; // green
					}

					lines[i * 2] = key;
					lines[i * 2 + 1] = buffer;
				}

				File.WriteAllLines( filename, lines );

				for ( int i = 0, count = meshComponent.Count; i < count; ++i )
				{
					// Reassigning the same value runs the Filename setter again after the file has
					// been written.
					meshComponent[ i ].Filename = meshComponent[ i ].Filename;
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
			{Ixtarex.Aspects.FastTokenKey.Compute("Filename", 0), 4},
		};

		#endregion
	}
}
#pragma warning restore

/*
 * Declares an animation map component. Its Filenames property carries a FileName attribute with a
 * *.json filter and is backed by the filenames list. The private AnimMapping struct pairs a game
 * object path with an animation file name, and CreateAnimationBinder is tagged with the Verb
 * attribute.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Ixtarex.Util;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	[ComponentAttribute("Animation/Animation Map", false)]
	public class AnimationMapComponent : Component, Ixtarex.Aspects.IFastAccess
	{
		/// <summary>
		/// Starts as an empty list, so it is never null.
		/// </summary>
		List<string> filenames = new List<string>();
		[FileName("JSON Files (*.json)", "*.json")]
		public List<string> Filenames { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set { } }

		/// <summary>
		/// Pairs one game object path with the animation file name for it.
		/// </summary>
		private struct AnimMapping
		{
			public string GameObjectPath;
			public string AnimFilename;
		}

		
		

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[Verb]
		public void CreateAnimationBinder()
		{
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public AnimationMapComponent()
		{
		}
		
		
		


static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

[MethodImplAttribute(MethodImplOptions.NoInlining)]
void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
{
}

	}
}

/*
 * A UITextField subclass for a reward amount text, adding only the explicit IFastAccess member and
 * a private static map.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using UserInterface.Components;
using Game;

namespace UserInterface.MovieClips
{
	public class TextGetRewardAmount : UITextField,IFastAccess
	{
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
		
		static System.Collections.Generic.Dictionary<FastTokenKey,int> __FastAccessMap;
	}
}

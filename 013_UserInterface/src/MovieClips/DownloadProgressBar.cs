/*
 * A UIProgressBar subclass for download progress. It adds no fields, only the explicit IFastAccess
 * member and a static map.
 */
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
	public class DownloadProgressBar : UIProgressBar,IFastAccess
	{
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
		
		static System.Collections.Generic.Dictionary<FastTokenKey,int> __FastAccessMap;
	}
}

/*
 * Shows a piano key as either its default or its colored version by activating one of two game
 * objects and deactivating the other. Both objects must be assigned before either verb runs.
 */
using Ixtarex.Engine;
using Ixtarex.Util;


namespace Game.Scripts.TenLevelChallengePianoFeature
{
	[Component("Scripts/TenLevelChallenge/PianoKeyColor")]
	public class PianoKeyColor : Component
	{
		#region Properties
		public GameObject DefaultKey { set => _defaultKey = value; }
		public GameObject ColoredKey { set => _coloredKey = value; }
		#endregion

		#region Components
		private GameObject _defaultKey;
		private GameObject _coloredKey;
		#endregion

		[Verb]
		public void SwitchToDefaultKey()
		{
			_defaultKey.SetActive(true);
			_coloredKey.SetActive(false);
		}

		[Verb]
		public void SwitchToColoredKey()
		{
			_defaultKey.SetActive(false);
			_coloredKey.SetActive(true);
		}
	}

}

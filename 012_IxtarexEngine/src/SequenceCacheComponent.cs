using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Collections;
using Ixtarex.Templates;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Ixtarex.Aspects;
#if !IXTAREX_HEADLESS
using System.ComponentModel;
#endif


namespace Ixtarex.Engine
{
	public class SequenceCacheComponent : Component, IFastAccess
	{
		Dictionary<string, GameObject> resolvedGameObjects;
		private ConcurrentDictionary<string, System.Xml.Linq.XDocument> preloadedXmlDocs;
		private static ConcurrentDictionary<World, SequenceCacheComponent> loadingCaches = new ConcurrentDictionary<World, SequenceCacheComponent>();
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public override void OnStop()
		{
			base.OnStop();
		}
		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}

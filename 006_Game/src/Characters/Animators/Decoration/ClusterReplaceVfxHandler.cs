/*
 * On skill cluster activation, switches cluster tiles that show a replace behaviour to waiting for
 * a flyer. This happens only when replaceVfxTemplateName is non-empty and a cluster is given. Then
 * every element whose view tile carries a ReplaceOfBehaviorComponent gets a new
 * WaitAFlyerForBehaviorComponent on its logic tile, overriding that tile's current action.
 */
using Ixtarex.Engine;
using System.Collections.Generic;
using Game.Scripts.TapLogic;
using Game.Scripts;
using Ixtarex.Aspects;

namespace Game.Characters.Animators.Decoration
{
	[ComponentAttribute ("Animations/CharacterAnimationControllerDecorators/ClusterReplaceVfxHandler", false)]
	public class ClusterReplaceVfxHandler : Decorator, IFastAccess
	{
		private string replaceVfxTemplateName;

		public string ReplaceVfxTemplateName
		{
			set
			{
				replaceVfxTemplateName = value;
			}
		}

		public override void OnSkillClusterActivated (Cluster cluster)
		{
			base.OnSkillClusterActivated (cluster);

			UpdateClusterReplaceVfx (cluster);
		}

		private void UpdateClusterReplaceVfx (Cluster cluster)
		{
			var me = this;
			// A null or empty template name turns the handler off; only whether the name is
			// present is tested.
			var isReplaceVFX = 
			!me.replaceVfxTemplateName.IsNullOrEmpty ();
			if (isReplaceVFX)
			{
				var hasCluster = cluster != null;
				if (hasCluster)
				{
					cluster.ClusterElements.ForEach (clusterElement => 
						{
							var tileView = clusterElement.ViewTile;
							// Elements whose view tile lacks the replace component keep their
							// logic tile unchanged.
							var clusterHasReplaceVfx = 
							tileView.GetBehaviorComponent<ReplaceOfBehaviorComponent> () != null;
							var logicTile = clusterElement.LogicTile;
							if (clusterHasReplaceVfx)
							{
								logicTile.SetBehaviorComponent (new WaitAFlyerForBehaviorComponent (), overrideAction: true);
							}
						});
				}
			}
		}

		public ClusterReplaceVfxHandler()
		{
			InitFastAccess();
		}

		void IFastAccess.SetFastValue (int token, int level, object value)
		{
			// Only token 810 at level 0 writes the template name; anything else is ignored.
			switch (token)
			{
				case 810:
					{
						switch (level)
						{
							case 0:
								replaceVfxTemplateName = (string)value;
								break;
						}
						break;
					}
			}
		}


		static Dictionary<FastTokenKey, int> __FastAccessMap;
	}
}

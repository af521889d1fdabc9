/*
 * Decides after a scene load whether the time-limited event island should be loaded, and drives
 * the campaign map for that event's narrative by hiding or showing points, moving the camera and
 * setting up the active point. OnStart subscribes SceneLoaded to the level manager and OnStop
 * unsubscribes it. The other public methods act on the campaign's current map when they are called
 * from outside.
 */
using System.Reactive.Linq;
using System;
using System.Collections.Generic;
using Game.Components;
using Game.Components.CampaignMap;
using Game.Components.CampaignMap.Locations;
using Game.DataTables;
using Game.Levels;
using Game.Online;
using Game.Scripts;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using System.Runtime.CompilerServices;

namespace Game.SideProgress
{
    public class SideProgressNarrative : Component, IFastAccess
    {
        private LevelManager levelManager { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		private MainMenuLogic mainMenuLogic { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        private Campaign campaign { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        private Progression progression { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        private Economy economy { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        public bool ShouldLoadTLEIsland { [MethodImpl(MethodImplOptions.NoInlining)] private set; get; }
        
        [Debug("Events")]
        public static bool DisableForcedStory { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Debug("Events")]
        public static bool CanProgressTLENarrativeOffline { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool ForceStoriesUntilPhotoShoot { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool ShouldBlockTLE { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            levelManager.SceneLoaded.Subscribe(SceneLoaded);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
            levelManager.SceneLoaded.Unsubscribe();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SceneLoaded(object sender, Game.Levels.SceneLoadEventArgs args)
        {
            if (args.Params == null)
            {
                return;
            }

            if (!(args.Params is MetaHubParams metaHubParams))
            {
                return;
            }

            // Any load without MetaHubParams from this source returns early, leaving
            // ShouldLoadTLEIsland at its previous value.
            if (metaHubParams.GameplayLoadedFrom != "TLENarrativeManager")
            {
                return;
            }

	    	// Stories are forced on first login, while ForceStoriesUntilPhotoShoot is set, or
	    	// until the saved login event is finished.
	    	var forceStories = TimeManager.FirstLogin || ForceStoriesUntilPhotoShoot || !SaveData.LoginEventFinished;
            // True only when LevelMax.checkSet(15) is false and stories are forced or the
            // NPC_TLE_HQ narrative is unseen; a player who has seen it, with nothing forced, gets
            // false.
            ShouldLoadTLEIsland = !progression.LevelMax.checkSet(15) && (forceStories || !progression.HasSeenEventNarrative(NPCLocations.NPC_TLE_HQ.Id));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetShouldLoadTLEIsland()
        {
            ShouldLoadTLEIsland = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DisablePOIs(Poi exception = null)
        {
        	var m_map = campaign.GetCurrentMap();
            for(int i=0; i<m_map.Poi.Count; i++)
            {
                // A point equal to the exception stays active unless GetStormBroken is true, in
                // which case it is hidden too; with the default null exception every non-null
                // point is hidden.
                if (m_map.Poi[i] != exception || GameObjectsDB.GetStormBroken())
                {                
                    m_map.Poi[i].SetActive(false);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SpendTLEActionPoint()
        {
        	campaign.SpendActionPoint();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SwitchToTLECamera(Poi poi = null)
        {
            var m_map = campaign.GetCurrentMap();
            
            m_map.LoadCameraPosition(true, true, null, this);
            
            // Aiming at a given point clears the default-position flag, so a later SetupPOI works
            // on the active point rather than the map's first one.
            if(poi != null)
	        {
	           m_map.SetCameraPositions(poi.Id, 0, 0, 3);

               campaign.NeedToPanoramateToDefaultPosition = false;
            }
            
            // Bounds are recomputed after the camera move, and then the narrative is pointed at
            // this map.
            m_map.RedefineBoundsAccordingMaxAreaLevel();

            campaign.GetCurrentNarrative().SetCurrentMap(m_map);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowOnlyActivePOI()
        {
            var poi = levelManager.CurrentLevelData.Data.Narrative.Poi;
            var map = levelManager.CurrentLevelData.Data.Narrative.Map;
            SwitchToTLECamera(poi);
            
            ShouldLoadTLEIsland = GameObjectsDB.LoadTLEIsland;
            GameObjectsDB.AdvanceToCamera = true;

            // Every other point on the narrative's map is hidden except NPC narrative nodes; the
            // kept point is then raised three units and made non-interactable for now.
            campaign.GetMapPois(map).ForEach(p => { if (p != poi && p.NodeType != NodeType.NPCNarrative) p.SetActive(false); });
            poi.transform.position += Vector3.Up * 3;
            poi.EnableSetupAsInteractable(false);
            poi.CheckEnableSetupAsInteractable = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowEndScene()
        {
            campaign.GetMapPois("T003...T213").Find(p => p.InstancedObjs[0].gameObject.name == "R5...T178").gameObject.SetActive(false);
            ShowOnlyActivePOI();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EnableActivePOI(Map m)
        {
            levelManager.CurrentLevelData.Data.Poi.gameObject.SetActive(true);
            // For an NPCNarrative node the point is deactivated again right after its object is
            // shown; otherwise it gets map m as a location target.
            if (levelManager.CurrentLevelData.Data.NodeType == "NPCNarrative")
                levelManager.CurrentLevelData.Data.Poi.SetActive(false);
            else
                levelManager.CurrentLevelData.Data.Poi.AddLocationTarget(m);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetupPOI()
		{
			campaign.ResetPOIValues();

			// The position is saved before setup and written back after it, so setting up the
			// chosen point does not move it.
			Vector3 poiPosition = campaign.GetPOIPosition();

			campaign.SetupPOI(campaign.NeedToPanoramateToDefaultPosition ? levelManager.CurrentMap.Poi[0] : campaign.ActivePoi);
			campaign.SetPOIPosition(poiPosition);

			// Default panning survives only while there is no last point; in that case the method
			// stops here and the active point is not made interactable.
			campaign.NeedToPanoramateToDefaultPosition = campaign.NeedToPanoramateToDefaultPosition && campaign.LastPoi == null;

			if (campaign.NeedToPanoramateToDefaultPosition)
				return;

			campaign.ForcePanoramateToActivePOI = false;
			PanoramateToActivePOI(campaign.UsesInstanceInsteadOfSetup);
			campaign.UsesInstanceInsteadOfSetup = false;
			campaign.ActivePoi.EnableSetupAsInteractable();
			campaign.NeedToPanoramateToDefaultPosition = false;
            GameObjectsDB.IsLevelDataDirtyForNodeType = false;
		}
    }
}

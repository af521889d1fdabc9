using Ixtarex.Engine;
using Game.CharacterSkills;
using Ixtarex.Aspects;
using System.Linq;
using System.Collections.Generic;
using Game.Scripts;
using System.IO;

namespace Game.AI
{
    public partial class SnapshotManager : Ixtarex.Engine.Component, ISnapshotManager, IFastAccess
    {
        //Components.
        public class SnapshotInfo : Ixtarex.Engine.Component, IFastAccess
        {
            //Passive skill.
            public class CharacterInfoData
            {
                public string CharacterID { set => characterID = value; }
                public string SkillID { set => skillID = value; }
                public float SkillScore { set => skillScore = value; }
                private string characterID;
                private string skillID;
                private float skillScore;
            }

            public CharacterInfoData CharacterInfo { get => characterInfo; set => characterInfo = value; }
            private CharacterInfoData characterInfo;
            public void IntegrateAction(IAIAction action, IDictionary<GameObject, GameObject> originals)
            {
                if (action is ClickTileAIAction ctAction)
                {
                    //Tile touched.
                    Tile t = originals.Keys.Select(o => o.GetComponent<Tile>()).FirstOrDefault(tile => tile != null && tile.Players.Count > 0);
                    GameObject clone = originals[t.GameObject];
                    ctAction.AIEnvironment.Level.onTileTouched.Invoke(clone.GetComponent<Tile>());
                }
                else if (action is UseSkillAIAction usdAction)
                {
                    GameObject.GetComponentInParent<PlayerList>().SetSkillAvlaible(GameLogic.Player.SkillStatus.Available);
                    Level level = usdAction.AIEnvironment.Level;
                    CharacterSkillBase cSkill = level.GetFirstComponentInChildren<PlayerList>().FirstOrDefault(p => p.primaryCharacterData.Skill != null).primaryCharacterData.Skill;
                    cSkill.TestSkill(usdAction.AIEnvironment.Level);
                }
            }
        }


        private GameObject snapshotsRoot;
        public GameObject SnapshotsRoot
        {
            get { return snapshotsRoot; }
            private set { snapshotsRoot = value; }
        }
        private List<GameObject> snapshots;

        public List<GameObject> Snapshots
        {
            get { return snapshots; }
            private set { snapshots = value; }
        }

        public override void OnStart()
        {
#if !FINAL
            snapshotsRoot = new GameObject("SnapshotsRoot");
            Snapshots = new List<GameObject>();
#else
            Ixtarex.Logs.Log.LogError("Snapshot manager is internal.");
#endif
        }

        public void CreateSnapshot(IAIAction action)
        {
            SnapshotInfo snapshotResult = SnapshotsRoot.AddComponent<SnapshotInfo>();
            IDictionary<GameObject, GameObject> originals = GameObject.AddGameObjectCloneOverrides(GameObject.GetComponentInParent<Level>(), snapshotResult, o => (o != null));

            snapshots.Add(snapshotResult.GameObject);

            if (action is ClickTileAIAction) 
            {
                snapshotResult.IntegrateAction(action, originals);
                return;
            }
            if (action is UseSkillAIAction)
            {
                CharacterSkillHuman characterSkillToUse = (CharacterSkillHuman)action.AIEnvironment.Level.GetFirstComponentInChildren<PlayerList>().FirstOrDefault(p => p.primaryCharacterData.Skill != null).primaryCharacterData.Skill;
                snapshotResult.CharacterInfo = new SnapshotInfo.CharacterInfoData();
                snapshotResult.CharacterInfo.CharacterID = characterSkillToUse.Owner.Name;
                snapshotResult.CharacterInfo.SkillID = characterSkillToUse.Owner.Name;
                snapshotResult.IntegrateAction(action, originals);

            }



        }

        public void SaveSnapshots(System.IO.Stream stream)
        {
            
        }

        public void LoadSnapshots(Stream stream)
        {
            
        }

        private static void SetOverrides(GameObject clone, GameObject original)
        {
            if (original == null)
            {
                return;
            }
            IEnumerator<Tile> originalTiles = original.GetComponentsInChildren<Tile>().GetEnumerator();
            IEnumerator<Tile> cloneTiles = clone.GetComponentsInChildren<Tile>().GetEnumerator();
            while (originalTiles.MoveNext() && cloneTiles.MoveNext())
            {
                AddOverride<Transform>(originalTiles.Current, cloneTiles.Current, o => { return o.Owner.transform; });
                AddOverride<Rigidbody2D>(originalTiles.Current, cloneTiles.Current, o => { return o.Owner.GetComponent<Rigidbody2D>(); });
                AddOverride<LineRenderer>(originalTiles.Current, cloneTiles.Current, o => { return o.Owner.GetComponent<LineRenderer>(); });
            }
        }
    }
}

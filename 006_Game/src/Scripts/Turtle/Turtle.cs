/*
 * Turtle component that turns animator events, hits and tile spawning into turtle behaviour and
 * event dispatches. Animator finish events named OnAttack dispatch the attack event, OnFinishJump
 * asks the VFX creator for its effect, and OnMoveEnded finishes the current animation and enters
 * the state last stored through State. Hit blocks input for a configured time, dispatches Sleep,
 * and queues a timer that clears gotHit and dispatches NextState after a cooldown. TrySpawnContent
 * creates bubble content from random stage tile data that has a matching level, and forces PHASE3
 * when nothing is created. Configuration comes in through write-only setters.
 */
using Game.Components;
using Game.DataTables;
using Game.Scripts;
using Game.Scripts.Events;
using Game.Scripts.Stages;
using Game.Scripts.TapLogic;
using Game.Scripts.TileGenerators;
using Game.Utils;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Loaders;

namespace Game.Scripts.Turtle
{
    public class Turtle : Component, IHittable, IFastAccess
    {
        #region TurtleEventNames
        /// <summary>
        /// These event names go out through the event manager: Attack from the animator handler,
        /// Sleep from Hit, and NextState when the hit cooldown ends.
        /// </summary>
        public static class TurtlEventNames { public const string Attack = "TURTLE_TOATTACK"; public const string SkillUse = "TURTLE_SKILLUSE"; public const string Sleep = "TURTLE_SLEEP"; public const string NextState = "TURTLE_GONEXT"; }
        #endregion

        /// <summary>
        /// The value is stored in m_turtleState and passed to GoToState. PHASE3 is also forced when
        /// spawning creates no tile.
        /// </summary>
        public enum TurtleState
        {
            PHASE1 = 0,
            PHASE2,
            PHASE3,
            ATTACK
        }

        GameLogic gameLogic;
        Level level;
        ItemData tileItemData;
        InputHandler inputHandler;
        InputBlockScope inputBlock;
        InputBlockScope hitBlock;
        EventManager eventManager;
        StagedLevel stagedLevel;
        Tile tile;
        int currentPassiveTurns;
        /// <summary>
        /// Set to true in Hit and set back to false in the cooldown callback, before NextState is
        /// dispatched.
        /// </summary>
        bool gotHit;

        GameObject m_bubbleBlower;
        public GameObject BubbleBlower
        {
            set { m_bubbleBlower = value; }
        }

        EaseHelper m_bubbleEaseFunction;
        public EaseHelper BubbleEaseFunction
        {
            set { m_bubbleEaseFunction = value; }
        }

        TurtleState m_turtleState;
        public TurtleState State
        {
            set { m_turtleState = value; }
        }

        int m_numOfTiles;
        public int NumberOfTilesToSpawn
        {
            set { m_numOfTiles = value; }
        }

        string m_tileTag;
        public string TileTagToSpawn
        {
            set { m_tileTag = value; }
        }

        int m_numOfPassiveTurns;
        public int NumberOfPassiveTurns
        {
            set { m_numOfPassiveTurns = value; }
        }

        AnimatorComponent m_animatorComponent;
        public AnimatorComponent AnimatorComponent
        {
            set { m_animatorComponent = value; }
        }

        string m_pathTemplate;
        public string PathTemplate
        {
            set { m_pathTemplate = value; }
        }

        string m_bubbleArriveVFXName;
        public string BubbleArriveVFXTemplateName
        {
            set { m_bubbleArriveVFXName = value; }
        }

        TurtleAttackVfxCreator m_attackVfxCreator = null;
        public TurtleAttackVfxCreator AttackVfxCreator
        {
            set { m_attackVfxCreator = value; }
        }

        float m_flyerSpeed;
        public float FlyerSpeed
        {
            set { m_flyerSpeed = value; }
        }

        public override void OnStart()
        {
        }

        public override void OnStop()
        {
        }

       /// <summary>
       /// Starts the bubble shooter only when the finished transition leads to a battle stage. The
       /// bubble blower must carry a BubbleShooter component.
       /// </summary>
       private void OnStageTransitionFinished(Stage obj)
       {
			if(obj.Type == StageType.BATTLE)
			m_bubbleBlower.GetComponent<BubbleShooter>().SetMotion(true);
       }

        /// <summary>
        /// Only FinishCurrent events are acted on. Any other string parameter is ignored.
        /// </summary>
        private void AnimatorEventHandlers(object sender, AnimatorEventArgs e)
        {
            if (e.Event.EventType == AnimationEvent.EventTypes.FinishCurrent)
            {
                if (e.Event.StringParameter == "OnAttack")
                {
                    Attack();
                }
                else if (e.Event.StringParameter == "OnFinishJump")
                {
                    m_attackVfxCreator.CreateVfx();
                }
                else if (e.Event.StringParameter == "OnMoveEnded")
                {
                    OnMoveEnded();
                }
            }
        }

        /// <summary>
        /// Enters the state last given through State, so that setter must run before the move ends.
        /// </summary>
        void OnMoveEnded()
        {
            m_animatorComponent.FinishCurrent(true);
            GoToState(m_turtleState);
        }

        void Attack()
        {
            eventManager.Dispatch(TurtlEventNames.Attack);
        }

        /// <summary>
        /// Three things happen in order: input is blocked for sTurtleHitBlockDuration, Sleep is
        /// dispatched at once, and NextState is dispatched after sTurtleHitCooldown.
        /// </summary>
        public void Hit(ClusterProviderType clusterProviderType)
        {
            hitBlock.Duration = ConfigDataHelpers.GetDuration("sTurtleHitBlockDuration");
            hitBlock.Activate();

            gotHit = true;
            eventManager.Dispatch(TurtlEventNames.Sleep);
            inputHandler.QueuedTimerFor(() => { gotHit = false;  eventManager.Dispatch(TurtlEventNames.NextState); }, ConfigDataHelpers.GetDuration("sTurtleHitCooldown"));
        }

        void TrySpawnContent()
        {
            // Cleared first so that a null tile after the loop means no content was created on
            // this call.
            tile = null;

            int counter = 0;
            bool canSpawn = HasSpawnableLevel();
            // Only successful picks increment counter. A random pick with no matching level is
            // retried, so the loop ends only after m_numOfTiles creations, unless no tile data
            // has any matching level, in which case nothing is spawned.
            while (canSpawn && counter < m_numOfTiles)
            {
                // For example, with stage data [A, B], where only A has a level, and m_numOfTiles
                // set to 2, picks of B are skipped and the loop ends after two picks of A.
                ItemData t_TileData = stagedLevel.StageTilesData.RandomElement();
                Level level = LevelFor(t_TileData);
                if (level != null)
                {
                    // Only the last created content stays in tile. The audio object is looked up
                    // by tag and played once for each tile created.
                    tile = level.CreateBubbleContent(m_bubbleBlower);
                    ++counter;

                    Audio DestroyCloud = GameObject.FindWithTag("AudioDestroyCloud").GetComponent<Audio>();
                    DestroyCloud.Play();
                }
            }

            // This branch is reached when no stage data has a matching level, or when m_numOfTiles
            // is zero or less and the loop never runs.
            if (tile == null)
            {
                ForceTurtleToState(TurtleState.PHASE3);
            }
        }

        /// <summary>
        /// Returns at the first data entry with a matching level. Empty stage data gives false, so
        /// the spawn loop does not start.
        /// </summary>
        bool HasSpawnableLevel()
        {
            foreach (ItemData data in stagedLevel.StageTilesData)
            {
                if (LevelFor(data) != null)
                    return true;
            }
            return false;
        }

        // A level qualifies only if its item tag matches the data and its weight is above zero.
        Level LevelFor(ItemData data)
        {
            return stagedLevel.Levels.TakeIf((Level Arg1) => Arg1.GetItemData().tagKey == data.tagKey && Arg1.GetItemData().weight > 0);
        }

        /// <summary>
        /// Finishes the AnimatorComponent found on the GameObject, not the one given through the
        /// AnimatorComponent setter.
        /// </summary>
        void ForceTurtleToState(TurtleState state)
        {
            GameObject.GetComponent<AnimatorComponent>().FinishCurrent(true);
            GoToState(state);
        }

        void GoToState(TurtleState state)
        {
        }
    }
}

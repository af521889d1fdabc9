/*
 * Shuffles the shuffleable tiles inside an area collider, now or after a delay, using a pluggable
 * shuffle method and animator. Taps are blocked while a shuffle runs; the shuffle method's
 * coroutine calls FreeInput through its allTilesShuffled callback, and OnStop also releases the
 * block.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Components;
using Game.Scripts.Shuffling;
using Game.Scripts.Shuffling.ShuffleMethods;
using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game.Scripts.MagicBookLevelMechanic {
    [Component("Scripts/LevelMechanics/MagicBook/ShuffleController")]
    public class ShuffleController : Component, IFastAccess {

        ReferenceContainer<IShuffleMethod> _shuffleMethod;
        public ReferenceContainer<IShuffleMethod> ShuffleMethod { set { _shuffleMethod = value; } }
        
        ReferenceContainer<IShuffleAnimator> _shuffleAnimator;
        public ReferenceContainer<IShuffleAnimator> ShuffleAnimator { set { _shuffleAnimator = value; } }
        
        Collider2D _areaCollider;
        public Collider2D AreaCollider { set { _areaCollider = value; } }

        InputBlockScope inputBlock;
        
        public override void OnStop()
        {
            FreeInput();
        }
    
        [Exposed]
        public void ScheduleShuffle(Time delay)
        {
            World.TimeManager.Add(delay, Shuffle, GameObject);
        }
    
        [Exposed, Verb]
        public void Shuffle()
        {
            BlockInput();
            
            _shuffleAnimator.Ref.SetFollowTransform(GameObject);
            
            // Null entries and tiles not marked Shuffleable are dropped before the list reaches
            // the shuffle method.
            List<Tile> elementsToShuffle = _areaCollider.CollidingTiles().Where(tile => tile != null && tile.Shuffleable).ToList();
            GameObject.AddComponent(new Coroutine(_shuffleMethod.Ref.Shuffle(elementsToShuffle, _shuffleAnimator.Ref, allTilesShuffled: FreeInput)));
        }

        void BlockInput()
        {
            // An earlier block is disposed first, so overlapping shuffles keep only one scope and
            // the latest completion frees it.
            inputBlock?.Dispose();
            inputBlock = new InputBlockScope(GameObject.GetComponent<InputHandler>());
        }

        void FreeInput()
        {
            inputBlock?.Dispose();
            inputBlock = null;
        }
    }
}

/*
 * A lid component that wires its parts when it is created. It builds a DataAndUISynchronizer over
 * its Data and UI, and a CollectionObserver on the data's tile condition. The observer's start,
 * end and fulfil signals open the lid, close it and show its checkmark through the
 * AnimationController. Data, UI and AnimationController are read in OnCreate, so they must be set
 * by then. On deactivation, the data's condition is destroyed.
 */
using Game.Scripts.Events;
using Ixtarex.Aspects;
using Ixtarex.Engine;


namespace Game.Scripts.BasketWithBerriesMechanic.LidComponents
{
    [global::Ixtarex.Engine.ComponentAttribute("Scripts/LevelMechanics/BasketWithBerries/Lid/Lid", false)]
    public class Lid : global::Ixtarex.Engine.Component, IFastAccess
    {
        private Data data;
        private UI ui;
        private AnimationController animationController;
        private CollectionObserver collectionObserver;
        private DataAndUISynchronizer dataAndUISynchronizer;

        public Data Data { set => data = value; }
        public UI UI { set => ui = value; }
        public AnimationController AnimationController { set => animationController = value; }

        protected override void OnCreate()
        {
            Activate();
        }

        public override void OnDeactivate()
        {
            DestroyCondition();
        }

        private void InitDataAndUISynchronizer()
        {
            dataAndUISynchronizer = new DataAndUISynchronizer
            {
                Data = data,
                UI = ui
            };
        }

        private void InitCollectionObserver()
        {
            collectionObserver = new CollectionObserver
            {
                Condition = data.TileCollectionCondition
            };
            // These method groups bind to the current controller instance, so assigning
            // AnimationController afterwards does not rewire them.
            collectionObserver.CollectionStarted = animationController.OpenLid;
            collectionObserver.CollectionEnded = animationController.CloseLid;
            collectionObserver.CollectionFulfilled = animationController.ShowCheckmark;
        }

        private void DestroyCondition()
        {
            data.TileCollectionCondition?.Destroy();
        }

        /// <summary>
        /// Joins the lid's parts: data and UI kept in step, the collection events played as the
        /// lid's clips.
        /// </summary>
        private void Activate()
        {
            InitDataAndUISynchronizer();
            InitCollectionObserver();
            dataAndUISynchronizer.Start();
            collectionObserver.Start();
        }
    }
}

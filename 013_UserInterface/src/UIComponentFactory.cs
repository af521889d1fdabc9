using System;
using System.Collections;
using System.Collections.Generic;
using Game.Inventories;
using Game.Rewards;
using Game.Scripts;
using Game.Store;
using Game.Tutorials;
using Ixtarex.Engine;
using Ixtarex.VSS;

namespace UserInterface
{
    /// <summary>
    /// The components of the UI's own game object, the ones the UI root reads off it; the object is
    /// made with GameObject.Create.
    /// </summary>
    public class UIComponentFactory : IEnumerable<Type>
    {
        public static UIComponentFactory Instance { get; } = new UIComponentFactory();

        private static readonly Type[] componentTypes =
        {
            typeof(AudioGlobalActorComponent),
            typeof(GameLogic),
            typeof(Inventory),
            typeof(Level),
            typeof(Game.Components.GameLocalizationComponent),
            typeof(RewardFacade),
            typeof(StoreManager),
            typeof(TutorialManager),
        };

        public IEnumerator<Type> GetEnumerator() => ((IEnumerable<Type>)componentTypes).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

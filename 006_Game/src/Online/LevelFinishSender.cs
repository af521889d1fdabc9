using System;
using System.Reactive.Subjects;
using System.Threading.Tasks;

using Game.Components;
using Game.Scripts;
using Game.Scripts.Events;

using Ixtarex.Aspects;
using Ixtarex.Engine;

using Newtonsoft.Json.Linq;

namespace Game.Online
{
    [ComponentSystem(ComponentSystemCreationMode.ByPage)]
    public partial class LevelFinishSender : ComponentSystem<GameLogic>
    {
        private readonly Subject<bool> levelFinishAnswered;
        private IDisposable disposable;

        private PlayerSave PlayerSave => GameObject.GetComponent<PlayerSave>();

        [FastAccess]
        public IObservable<bool> LevelFinishAnswered { get; }

        protected override void OnComponentAdded(GameLogic gameLogic, ComponentGroup group)
        {
            base.OnComponentAdded(gameLogic, group);

            // The level's finishes, as its game logic tells them. Unsubscribed in OnComponentRemoved,
            // so a removed group no longer reports finished levels.
            disposable = gameLogic.WhenLevelFinished.Subscribe(this.SendLevelFinished);
        }

        protected override void OnComponentRemoved(GameLogic gameLogic, ComponentGroup group)
        {
            // Disposed before the base call, so no send starts during removal.
            disposable.Dispose();

            base.OnComponentRemoved(gameLogic, group);
        }

        private void SendLevelFinished(LevelFinishedEventArgs args)
        {
            // Not awaited. ContinueWith without options also runs when the request faults or is
            // cancelled, so errors reach only ReceiveLevelFinishedDelayed. Without an online session
            // the request gets no answer, as an offline socket's does.
            (Find.First<EasyOnlineComponent>()?.Session<GameSocket>()
                  ?.SendRequestAsync(CreateNetworkMessage(ENetworkMessageType.LEVEL_FINISHED_NEW)) ?? Task.FromResult<NetworkMessage>(null))
                  .ContinueWith(this.ReceiveLevelFinishedDelayed);
        }
    }
}

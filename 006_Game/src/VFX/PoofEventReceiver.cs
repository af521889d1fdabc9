/*
 * Plays the ball-pop sound and recycles its game object when the animator raises the "Start"
 * event, listening only between OnStart and OnStop.
 */
using Ixtarex.Engine;
using Ixtarex.Aspects;
using System.Linq;
using Game.DataTables;

namespace Game.VFX
{
    class PoofEventReceiver : Component
    {
        const string poofEvent = "Start";

        public override void OnStart()
        {
            base.OnStart();
            animatorEvent += PoofEventHandler;
        }

        public override void OnStop()
        {
            base.OnStop();
            animatorEvent -= PoofEventHandler;
        }

        public override void OnActivate()
        {
            base.OnActivate();

            var sounds = Root.Get<GameDataManager>().StaticData.SoundsData.Sounds;

            // On each activation, every sound event named in the sound data is dispatched to this
            // object's audio source, or skipped when it has none.
            foreach(var se in sounds.SelectMany(s => s.SoundEvents))
                attachedTransform.gameObject.GetComponent<AudioSourceComponent>()?.DispatchEventNoSync(se.Name);
        }

        private void PoofEventHandler(object sender, AnimatorEventArgs e)
        {
            if (e.Name.Equals(poofEvent))
            {
                GameObject.PlaySoundEvent(SoundEvents.BALL_POP_LIMIT);
                Recycle();
            }
        }
    }
}

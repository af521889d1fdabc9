/*
 * Holds the flower bed's settings as plain settable properties: the butterfly spawn interval,
 * level editor data, the spawn point objects and the butterfly effect data.
 */
using System.Collections.Generic;
using System.Reactive.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;
using EventHandler = System.EventHandler;
using Time = Ixtarex.Engine.Time;

namespace Game.Scripts.FlowerBed
{
    public class Data : Component
    {
        public Time ButterflySpawnInterval { get; set; }
        public LevelEditorData LevelEditorData { get; set; }
        public List<GameObject> ButterflySpawnPoints { get; set; }
        public ButterflyEffectData ButterflyEffectData { get; set; }
    }
}

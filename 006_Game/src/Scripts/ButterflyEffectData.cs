/*
 * Settings for ButterflyEffect: the flyer's start object and prefab, the delay before collecting,
 * the flight time and the seeker priorities.
 */
using System.Collections.Generic;
using Game.DataTables.Skills;
using Ixtarex.Engine;

namespace Game.Scripts {
  public class ButterflyEffectData {
    public GameObject CreatorGameObject { set; get; }
    public string FlyerTemplateFileName { set; get; }
    public Time Delay { set; get; }
    public Time Duration { set; get; }
    public List<SeekerSkillData.TargetChance> Priorities { set; get; }
  }
}

/*
 * A component that holds only an audio action name, exposed as its Action property.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.VSS;

namespace Game.Scripts {

  [Component("Scripts/CinematicAudioComponent", false)]
  class CinematicAudioComponent : Component, IFastAccess {
    
    [ComponentProperty("Action"), AudioAction]  string action { get; set; }
  }
}

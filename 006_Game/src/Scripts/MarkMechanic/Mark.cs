/*
 * A tile attachment that serves as a collectable for level goals and supports darkening. Its
 * darkening calls all forward to the TileLightUp passed in through its setter, so that must be
 * assigned before DarkenTile, ResetDarkening or SetTileFadeColor run. Its Tag is looked up on each
 * read from the Tag component on the same GameObject and is null when none is attached.
 */
using Game;
using Game.BoardEffects;
using Game.Scripts.BoardElements;
using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts.MarkMechanic {
    public class Mark : Attachment, IDarkenable, ICollectable, IFastAccess {
        /// <summary>
        /// Public constant, so code outside the class can locate the mark's template file.
        /// </summary>
        public const string TemplateFileName = "Templates/Tiles/Mark/Mark.tx";
	
        int _flyerDelayMS;
        bool _shuffleable;
        TileLightUp _tileLightUp;
        
        /// <summary>
        /// The tag a level goal counts this collectable under, and how many of it the goal needs.
        /// </summary>
        public string CounterTag { get; set; }
        public int NumForWin { get; set; }

        /// <summary>
        /// The name its <see cref="Game.Components.Tag"/> gives it.
        /// </summary>
        public string Tag => this.GameObject.GetComponent<Game.Components.Tag>()?.TagName;

        public int CollectValue
        {
            get;
        }

        public int FlyerDelayMS {set {_flyerDelayMS = value;}}
        public bool Shuffleable { set { _shuffleable = value; } }
        public TileLightUp TileLightUp
        {
            set { _tileLightUp = value; }
        }
        
        public override void OnStart()
        {
        }    
        
        public override void OnBeingCollected(Component tile)
        {
        }
        
        public void DarkenTile()
        {
            _tileLightUp.DarkenTile();
        }

        public void ResetDarkening()
        {
            _tileLightUp.ResetDarkening();
        }
    
        public void SetTileFadeColor(Color fadeTo)
        {
            _tileLightUp.SetTileFadeColor(fadeTo);
        }
    }
}

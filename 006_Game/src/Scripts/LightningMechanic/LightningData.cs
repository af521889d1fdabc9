/*
 * Settings for the lightning mechanic: the used directions, the starting direction and the
 * rotation sense. The public properties are write-only, and a copy constructor is provided.
 */
using System.Collections.Generic;

namespace Game.Scripts.LightningMechanic
{
    public class LightningData
    {
        /// <summary>
        /// The private getter lets outside code set these values but not read them.
        /// </summary>
        public List<Directions> UsedDirections { private get; set; }
        public Directions StartingDirection { private get; set; }
        public bool ClockwiseRotation { private get; set; }

        /// <summary>
        /// Chains to the copy constructor, passing null.
        /// </summary>
        public LightningData() : this(null)
        { }
        public LightningData(LightningData other)
        { }

        public void ApplyUsedDirection(bool isChecked, Directions direction)
        { }

        public void StartingCheck(bool isChecked, Directions direction)
        { }
    }
}

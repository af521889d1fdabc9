/*
 * Holds skill charge settings in write-only form: each property has only a setter that stores into
 * a private field, so a loader can fill an instance but no code shown here reads the values back.
 * The top level keeps three string-keyed maps: charge speed multipliers for pop balls, charge
 * speed multipliers for power-ups, and charge scores for power-ups. The two nested classes give
 * the shape of those map entries.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.TableLoader;

namespace Game.DataTables
{
    /// <summary>
    /// Every field stays null until its setter is called.
    /// </summary>
    public class SkillChargeData
    {
        /// <summary>
        /// One entry of a charge speed map: a speed name and the target score multiplier that goes
        /// with it.
        /// </summary>
        public class ChargeSpeedMultiplierData
        {
            private string chargeSpeed;
            private float  targetScoreMultiplier;

            public string ChargeSpeed
            {
                set { chargeSpeed = value; }
            }

            public float TargetScoreMultiplier
            {
                set { targetScoreMultiplier = value; }
            }
        }

        /// <summary>
        /// One entry of the power-up score map: a power-up name and the charge score it gives.
        /// </summary>
        public class PowerupChargeScoreData
        {
            private string powerUp;
            private int    powerUpScore;

            public string PowerUp
            {
                set { powerUp = value; }
            }

            public int PowerUpScore
            {
                set { powerUpScore = value; }
            }
        }

        #region Properties

        /// <summary>
        /// Each setter stores the dictionary reference it receives, so later changes the caller
        /// makes to that dictionary show up here.
        /// </summary>
        private Dictionary<string, ChargeSpeedMultiplierData> popBallsSkillChargeSpeeds;
        private Dictionary<string, ChargeSpeedMultiplierData> powerUpChargeSpeeds;
        private Dictionary<string, PowerupChargeScoreData>    skillChargePowerUpScore;

        public Dictionary<string, ChargeSpeedMultiplierData> PopBallsSkillChargeSpeeds
        {
            set { popBallsSkillChargeSpeeds = value; }
        }

        public Dictionary<string, ChargeSpeedMultiplierData> PowerUpChargeSpeeds
        {
            set { powerUpChargeSpeeds = value; }
        }

        public Dictionary<string, PowerupChargeScoreData> SkillChargePowerUpScore
        {
            set { skillChargePowerUpScore = value; }
        }

        #endregion
    }
}

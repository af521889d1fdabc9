using Game.Inventories;
using Ixtarex;
using Ixtarex.Engine;
using System;

namespace Game.Boosters
{
    public class SkillChargeBooster : Component
    {
        private const string SkillChargeBoosterTutorialLevelName = "SkillChargeTuto";
        
        [global::Ixtarex.Engine.UI.Diagnostics.Debug("Debug")]
        public static bool EnableSkillChargeButton { get; set; }

        public static int? UnlockLevel => Api.Meta.Unlockables.GetUnlockData(Unlockables.TOOLS_POWER_CHARGE)?.UnlockLevelReached ?? null;
        public static bool IsBoosterLocked => Api.Meta.Unlockables.IsLocked(Unlockables.TOOLS_POWER_CHARGE);

        /// <summary>
        /// Can be set from outside but read only inside this class.
        /// </summary>
        public bool IsInfiniteAllowed { private get; set; } = false;
        public bool IsActive { get; private set; }
        public string SkillChargeItemId { get; }

        public event Action OnSkillChargeBoosterDeactivated;

        private Inventory inventory
        {
            get
            {
                // Null when the world holds no inventory.
                return Game.Components.Find.First<Inventory>();
            }
        }

        /// <summary>
        /// Clears the active flag and unlocks the board before raising the event, so handlers see
        /// the board free. Without a level nothing is unlocked.
        /// </summary>
        public void Deactivate()
        {
            IsActive = false;
            Game.Components.Find.First<Game.Scripts.Level>()?.UnfreezeBoard();
            
            OnSkillChargeBoosterDeactivated?.Invoke();
        }

        /// <summary>
        /// Flags the tool active, locks the board and charges the skill meter. Stock is not changed
        /// here, and a second call just locks again.
        /// </summary>
        public void Use()
        {
            IsActive = true;
            Game.Components.Find.First<Game.Scripts.Level>()?.FreezeBoard();
            Game.CharacterSkills.SkillCharge.ChargeSkill();
        }
    }
}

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
                // Each link in the chain is checked before it is dereferenced, so a missing mode,
                // level, params or inventory reference yields null instead of throwing.
                if (GameMode.Current == null || GameMode.Current.Level == null || GameMode.Current.Level.GameParams == null || GameMode.Current.Level.GameParams.RefInventory == null)
                {
                    return null;
                }

                return ResourceManager.GetScriptable<Inventory>(GameMode.Current.Level.GameParams.RefInventory);
            }
        }

        /// <summary>
        /// Clears the active flag and unlocks the board before raising the event, so handlers see
        /// the board free. GameMode.Current itself must be non-null; only Level is null-checked.
        /// </summary>
        public void Deactivate()
        {
            IsActive = false;
            GameMode.Current.Level?.LockBoard(false);
            
            OnSkillChargeBoosterDeactivated?.Invoke();
        }

        /// <summary>
        /// Only flags the tool active and locks the board. Stock is not changed here, and a second
        /// call just locks again.
        /// </summary>
        public void Use()
        {
            IsActive = true;
            GameMode.Current.Level?.LockBoard(true);
        }
    }
}

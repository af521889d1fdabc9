using System;
using System.Runtime.CompilerServices;
using Game.Items;
using Game.Rewards;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Engine.TableLoader;

namespace Game.DataTables
{
    /// <summary>
    /// One avatar row that can also be used as an inventory item and given as a reward. Values come
    /// in only through setters, and the LocId properties are set privately.
    /// </summary>
    public class AvatarData : GenericElement<string>, IInventoryItem, IReward
    {
        private string id;
        private string fileName;
        private AvatarType type;
        private string uiid;

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public string FileName
        {
            set { fileName = value; }
        }

        public AvatarType Type
        {
            set { type = value; }
        }

        public string UIID
        {
            set { uiid = value; }
        }

        /// <summary>
        /// Whether the player may choose the avatar (the row's Enable column).
        /// </summary>
        public bool Enable { get; set; }

        public LocId NameLocId { get; private set; }
        public LocId ShortDescLocId { get; private set; }
        public LocId LongDescLocId { get; private set; }

        public AvatarData()
        {
        }

        /// <summary>
        /// An inventory item is this avatar when it has the same id, as the avatar read back from
        /// the player's save is a new row.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is IInventoryItem item && item.Id == this.Id;
        }

        public override int GetHashCode()
        {
            return this.Id == null ? 0 : this.Id.GetHashCode();
        }
    }
}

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
    /// One avatar row that can also be used as an inventory item. Values come in only through
    /// setters, and the LocId properties are set privately.
    /// </summary>
    public class AvatarData : GenericElement<string>, IInventoryItem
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
    }
}

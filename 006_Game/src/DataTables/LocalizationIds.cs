/*
 * One table row pairing a character type with a localization id string; AlbumPageDataTable finds
 * the first row whose Id matches and returns its LocId.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Engine.TableLoader;

namespace Game.DataTables
{
    public class LocalizationIds
    {
        private CharacterType id;
        private string locId;

        public CharacterType Id
        {
            get { return id; }
            set { id = value; }
        }

        public string LocId
        {
            get { return locId; }
            set { locId = value; }
        }
        
        public LocalizationIds()
        {
        }
    }
}

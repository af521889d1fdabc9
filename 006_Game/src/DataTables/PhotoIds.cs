using System.Runtime.CompilerServices;
using Ixtarex.Engine.TableLoader;

namespace Game.DataTables
{
    /// <summary>
    /// One row pairing a character type with a photo id, filled through setters.
    /// </summary>
    public class PhotoIds
    {
        private CharacterType id;
        private string photoId;

        public CharacterType Id
        {
            set { id = value; }
        }

        public string PhotoId
        {
            set { photoId = value; }
        }
        
        public PhotoIds()
        {
        }
    }
}

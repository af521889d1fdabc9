/*
 * One table row pairing a character type with a photo id string; AlbumPageDataTable finds the
 * first row whose Id matches and returns its PhotoId.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Engine.TableLoader;

namespace Game.DataTables
{
    public class PhotoIds
    {
        private CharacterType id;
        private string photoId;

        public CharacterType Id
        {
            get { return id; }
            set { id = value; }
        }

        public string PhotoId
        {
            get { return photoId; }
            set { photoId = value; }
        }
        
        public PhotoIds()
        {
        }
    }
}

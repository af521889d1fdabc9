/*
 * Component that other code fills with a photo wall picture, a button object and a label; the
 * getters are private, so only this class can read them back.
 */
using Game.Components;
using Game.Labels;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.PhotoWall
{
    [FastAccessContainer]
    public class PhotoPurchase : Component, IFastAccess
    {
        [FastAccessProperty(479657600)]
        public PhotoWallPicture Photo { private get; set; }

        [FastAccessProperty(479032330)]
        public GameObject ButtonReference { private get; set; }

        [FastAccessProperty(1942828462)]
        public LabelText LabelTextReference { private get; set; }
    }
}

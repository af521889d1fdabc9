using Game;
using Game.ExtraPurchase;
using Game.Purchases;
using Game.Security;
using Ixtarex.Engine.UI.Data;
using Ixtarex.Engine.ThirdParty;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Engine.UI.Animation.Util;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Display.Extensions;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Buttons;
using UserInterface.Containers;
using UserInterface.Models;
using UserInterface.Theming;
using Color = Ixtarex.Engine.Color;
using Ixtarex.VSSFramework.NETWrappers.Purchases;
using QCSingleton;
using UserInterface.Atlases;
using Ixtarex.Engine.EntityComponent;
using UserInterface.Factories;
using UserInterface.Handlers.Common;
using Ixtarex.VSSFramework.NETWrappers.VipClub;
using Manhattan.NET.CommonData;
using Game.Components;

namespace UserInterface.MovieClips
{
    /// <summary>
    /// Adds no members, so the ribbon handling comes from ButtonDLC. BattlePassButton expects its
    /// parent's "buttonvip" component to be of this type.
    /// </summary>
    public class ButtonVip : ButtonDLC
    {
    }
}

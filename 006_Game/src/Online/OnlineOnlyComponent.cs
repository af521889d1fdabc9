/*
 * A permanent component holding OnlineOnlySaveData, registered under the component path
 * Online/Online only.
 */
using System.Runtime.CompilerServices;
using Game.Characters;
using Game.Components;
using Game.SaveData;
using Game.Scripts;
using Game.Scripts.Events;
using Ixtarex.Engine;

namespace Game.Online
{
    [Component("Online/Online only", false)]
    public class OnlineOnlyComponent : PermanentComponent<OnlineOnlySaveData>
    {
        public override string SerializedName
        {
            // nameof ties this serialized name to the class name, so renaming the class changes
            // it.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => nameof(OnlineOnlyComponent);
        }
    }

}

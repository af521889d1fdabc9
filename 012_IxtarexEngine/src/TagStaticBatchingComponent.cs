/*
 * Declares two tag components with no members of their own, both under the same batching menu path
 * with identical attributes.
 */
using Ixtarex.Collections;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    [Component("Graphics/Batching/Tag Static Batching", false)]
    [EditorOnly]
    [KeepInHeadlessMode(false)]
    public class TagStaticBatchingComponent : TagComponent
    {

    }

    /// <summary>
    /// Derives from the batching tag, so by type it also counts as a TagStaticBatchingComponent.
    /// </summary>
    [Component("Graphics/Batching/Tag Static Batching Ignore", false)]
    [EditorOnly]
    [KeepInHeadlessMode(false)]
    public class TagStaticBatchingIgnoreComponent : TagStaticBatchingComponent
    {

    }
}

/*
 * Always-enabled gamma post-process stage that only stores a source colour space and otherwise
 * uses PostProcessComponent's single blit pass.
 */
namespace Ixtarex.Engine
{
    [ComponentAttribute("Graphics/Post Process/Gamma")]
    public class GammaComponent : PostProcessComponent, IGammaHandler
    {
        private SourceColorSpace sourceColorSpace;

        public override bool PostProcessEnabled => true;
        public SourceColorSpace SourceColorSpace { set => sourceColorSpace = value; }
    }
}

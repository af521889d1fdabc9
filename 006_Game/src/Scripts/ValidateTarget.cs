/*
 * Base for a check that pairs a result (Test) with a description (Text), which subclasses override
 * with computed properties. LogAssert writes one line naming the file and saying whether the check
 * passed. Both outcomes log at info level, so a failure neither throws nor stops anything.
 */
namespace Game.Scripts
{
    using System.Runtime.CompilerServices;
    using Ixtarex.Aspects;
    using Ixtarex.Logs;

    public class ValidateTarget
    {
        public virtual bool Test
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public virtual string Text
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogAssert(string fileName)
        {
            if (this.Test)
            {
                Log.Info("[ValidateTarget] Validation passed for " + fileName + ": " + this.Text + "");
            }
            else
            {
                Log.Info("[ValidateTarget] Validation failed for " + fileName + ": " + this.Text + "");
            }
        }
    }
}

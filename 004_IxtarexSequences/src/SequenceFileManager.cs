using Ixtarex.Util;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Concrete ISequenceFileManager type; this declaration adds no members of its own.
    /// </summary>
    public class SequenceFileManager: ISequenceFileManager
    {

    }
}

using System.Threading.Tasks;

namespace UserInterface
{
    /// <summary>
    /// Score change animation interface defines the actions allowed for showing and retrieving the score changed animation status. 
    /// </summary>
    internal interface IScoreChangeAnimation
    {
        /// <summary>
        /// Getter property determines whether the score changed animation is playing or not.
        /// </summary>
        bool IsScoreChanged { [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Shows score changed animation.
        /// </summary>
        /// <returns><see cref="Task"/></returns>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] Task<bool> ShowScoreAnimation();
    }
}

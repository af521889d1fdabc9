/*
 * Carries the outcome passed to ImageSprite's LoadingComplete handlers: a success flag and a path.
 */
namespace Ixtarex.Engine.UI.Sprites
{
    public class LoadingResult
    {
        private bool success;
        private string path;
        public bool Success { set { } }
        public string Path { set { } }

        public LoadingResult(bool success) { }
    }
}

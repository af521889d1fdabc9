namespace Ixtarex.Engine.UI.Controls
{
    public class ImageLoadingResult
    {
        public bool Success { set; private get; }

        /// <summary>
        /// The path that was asked for, without the loader's base path.
        /// </summary>
        public string requestName;

        public ImageLoadingResult()
        {
        }

        public ImageLoadingResult(bool success)
        {
            this.Success = success;
        }
    }
}

namespace Ixtarex.Util
{
    /// <summary>
    /// One progress report of MoreProcess.CreateProcess: Data is the line for Output and Error, and
    /// the exit code for Exited.
    /// </summary>
    public class ProcessProgressInfo
    {
        public ProcessProgressInfoType Type { get; set; }
        public object Data { get; set; }
    }
}

namespace Manhattan
{
    /// <summary>
    /// What a caller told of an outcome reads of it: whether it went through, was cancelled or
    /// failed, and the code's name.
    /// </summary>
    public interface IResult
    {
        Result.Status Status { get; }

        string ErrorCode { get; }
    }
}

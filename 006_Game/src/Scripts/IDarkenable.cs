namespace Game
{
    /// <summary>
    /// A board element that the board effects darken and light up.
    /// </summary>
    public interface IDarkenable
    {
    }
}

namespace Doodleman.Screens
{
    /// <summary>
    /// Describes the game difficulty.
    /// </summary>
    public enum Difficulty
    {
        Easy,
        Normal,
        Hardcore,
        Impossible
    }
}

namespace Doodleman
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the game.
        /// </summary>
        static void Main(string[] args)
        {
            using (DoodlemanGame game = new DoodlemanGame())
            {
                game.Run();
            }
        }
    }
}

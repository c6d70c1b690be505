/*
 * Entry point: creates the game, runs its loop, and disposes it on exit.
 */
namespace ShadowMapping
{
    internal static class Program
    {
        private static void Main()
        {
            using (ShadowMappingGame game = new ShadowMappingGame())
            {
                game.Run();
            }
        }
    }
}

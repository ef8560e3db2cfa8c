/*
 * Shared constants; Tag holds the tag names for holes and the player.
 */
namespace StaticData
{
    public static class Tag
    {
        public static string HOLE = "Hole";
        public static string PLAYER = "Player";
    }
}

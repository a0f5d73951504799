/*
 * Level 1, the game: built in code as its scene would be (to come).
 */
public static class Level1
{
    public static void Build()
    {
    }
}

public static class NindashTools
{
    // The characters that split a level name such as "03_Forest" into its number and the rest.
    public static readonly char[] LevelNameSplitters = { '_' };
}

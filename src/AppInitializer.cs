/// <summary>
/// Holds no state, and its empty constructor does nothing when called.
/// </summary>
internal class AppInitializer
{
    public AppInitializer()
    {
    }
}

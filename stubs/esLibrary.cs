// Stand-in for the esLibrary namespace: TimeManager imports it and uses nothing from it.
namespace esLibrary
{
    internal static class Empty { }
}

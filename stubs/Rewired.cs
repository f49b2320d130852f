// Stand-in for Rewired, an input library: the scripts import its namespace and call nothing in it.
namespace Rewired
{
    public static class RewiredStandIn { }
}

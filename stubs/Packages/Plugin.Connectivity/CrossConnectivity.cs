// Stand-in for Plugin.Connectivity: SignUpStart only imports the namespace (using Plugin.Connectivity;), so it holds
// CrossConnectivity with none of its members.
namespace Plugin.Connectivity
{
	public static class CrossConnectivity
	{
	}
}

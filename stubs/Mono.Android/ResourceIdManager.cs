// Stand-in for Mono.Android (Android.Runtime.ResourceIdManager): called by the static constructors of the head's Resource pieces (Resources/Resource.*.cs); ids are fixed here, so there is nothing to update.
namespace Android.Runtime
{
	public static class ResourceIdManager
	{
		public static void UpdateIdValues()
		{
		}
	}
}

// Stand-in for the Facebook SDK's namespaces Facebook.Unity and Facebook.MiniJSON: the game imports both but
// uses none of their types, so each holds only a placeholder for its `using` to resolve.
namespace Facebook.Unity
{
	internal static class FacebookUnityPlaceholder { }
}

namespace Facebook.MiniJSON
{
	internal static class MiniJSONPlaceholder { }
}

// Stand-in for the Facebook SDK's namespace Facebook.MiniJSON: the game imports it but uses none of its types,
// so it holds only a placeholder for its `using` to resolve. Facebook.Unity's FB is in FB.cs.
namespace Facebook.MiniJSON
{
	internal static class MiniJSONPlaceholder { }
}

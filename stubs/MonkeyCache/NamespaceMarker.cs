// Stand-in for MonkeyCache.FileStore (not served by any registry here). The project imports the namespace in four
// files but never calls the cache (Barrel is not used), so nothing of it is stood in for.
namespace MonkeyCache.FileStore
{
    // Only gives the imported namespace a member.
    internal class NamespaceMarker
    {
    }
}

// Stand-in for DLToolkit.Forms.Controls (FlowListView; not served by any registry here). The project imports the
// namespace in one file but uses nothing from it.
namespace DLToolkit.Forms.Controls
{
    // Only gives the imported namespace a member.
    internal class NamespaceMarker
    {
    }
}

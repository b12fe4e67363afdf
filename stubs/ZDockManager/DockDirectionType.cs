// Stand-in for the ZDockManager library: the edge a dock site belongs to.
namespace ZDockManager
{
    public enum DockDirectionType
    {
        Left,
        Right,
        Top,
        Bottom
    }
}

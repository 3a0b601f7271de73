// HomeTypeCore.Segment: element type of the shared-border lists (Polygon.commBorders, Model3D.commBorders), which
// the code creates but never fills or reads.
namespace HomeTypeCore
{
    public class Segment
    {
    }
}

// The grid of a hand's tiles: a plain UIGrid.
public class MJGrid : UIGrid
{
}

/// <summary>
/// A row of the route table: one dungeon's place on a region map and the dungeons before and
/// after it.
/// </summary>
public class RouteData
{
    public byte routeId;
    public int regionId;
    public int dgId;
    public int predgId;
    public int nextdgId;
    public float dgX;
    public float dgY;
}

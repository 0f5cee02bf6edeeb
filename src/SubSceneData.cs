/// <summary>
/// A row of the sub scene (side story) table (SubSceneDataManager). ssCode is the code the read and
/// reward packets carry; subsceneId the side story it belongs to.
/// </summary>
public class SubSceneData
{
    public int ssCode;
    public int subsceneId;
}

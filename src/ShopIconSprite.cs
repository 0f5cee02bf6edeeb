/// <summary>
/// The picture of a shop product in a list row; Clear lets go of the atlas and the sprite when
/// the row is destroyed, so a product atlas is not held by a row that no longer shows it.
/// </summary>
public class ShopIconSprite : UISprite
{
    public void Clear()
    {
        atlas = null;
        spriteName = string.Empty;
    }
}

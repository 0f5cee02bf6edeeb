/*
 * Base list entry whose virtual setters and refresh do nothing until a subclass overrides them.
 */
using UnityEngine;

public class BaseShopListItem : MonoBehaviour
{
    public virtual void SetData(ShopData data)
    {
    }

    public virtual void SetData(ShopContentsData data)
    {
    }

    public virtual void UpdateItem()
    {
    }
}

/*
 * Shows the in-app purchase shop by instantiating its prefab under this object.
 */
using UnityEngine;

public class PopupFactory : SingletonBehaviour<PopupFactory>
{
    public GameObject IapShopPopup;

    public void ShowIapShop()
    {
        Instantiate(IapShopPopup, transform);
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a Facebook profile picture on the Image of its object: the own one, or the one of ID.
/// </summary>
public class FacebookPictureUpdater : MonoBehaviour
{
    public bool Self;
    public string ID;

    // The own picture is shown as soon as the updater is; a rival's is set by AvatarIcon.
    void OnEnable()
    {
        if (Self)
        {
            Refresh();
        }
    }

    public void Refresh()
    {
        FacebookHandler handler = SingletonBehaviour<FacebookHandler>.Instance;
        Sprite picture = Self ? handler.GetOwnProfilePicture() : handler.GetProfilePicture(ID);
        GetComponent<Image>().sprite = picture;

        // A picture not cached yet is being fetched, so ask again a second later.
        if (picture == null)
        {
            Invoke("Refresh", 1f);
        }
    }
}

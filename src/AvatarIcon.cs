/*
 * Shows one avatar either as a character assembled from six face-part sprites or as a Facebook
 * profile picture, switching between two frames. SetImage stores the AvatarInfo and picks the
 * frame from its FacebookProfilePicture flag. SetFacebookUid later points the Facebook picture
 * updater at a user, and it reads the stored info, so SetImage should run first. With OwnAvatar
 * set, the icon follows the current player's avatar: it refreshes on enable and again on each
 * GameProgress.OnAvatarUpdated while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarIcon : MonoBehaviour
{
    public GameObject CharacterFrame;
    public GameObject FacebookFrame;
    public bool OwnAvatar = false;
    public Image Face;
    public Image Hair;
    public Image Eyebrows;
    public Image Eyes;
    public Image Nose;
    public Image Mouth;

    /// <summary>
    /// Last info passed to SetImage; UseFacebookProfilePicture and SetFacebookUid read it.
    /// </summary>
    private AvatarInfo m_avatarInfo;

    public void SetImage(AvatarInfo avatarInfo)
    {
        m_avatarInfo = avatarInfo;
        if (m_avatarInfo.FacebookProfilePicture)
        {
            CharacterFrame.SetActive(false);
            FacebookFrame.SetActive(true);
        }
        else
        {
            CharacterFrame.SetActive(true);
            FacebookFrame.SetActive(false);
        }
        // Each part sprite is looked up by gender, part kind and that part's id in the shared
        // AvatarImages instance.
        Face.sprite = SingletonPersistentBehaviour<AvatarImages>.Instance.GetSprite(m_avatarInfo.Male, AvatarImages.AvatarPart.Face, m_avatarInfo.FaceId);
        Hair.sprite = SingletonPersistentBehaviour<AvatarImages>.Instance.GetSprite(m_avatarInfo.Male, AvatarImages.AvatarPart.Hair, m_avatarInfo.HairId);
        Eyebrows.sprite = SingletonPersistentBehaviour<AvatarImages>.Instance.GetSprite(m_avatarInfo.Male, AvatarImages.AvatarPart.Eyebrows, m_avatarInfo.EyebrowId);
        Eyes.sprite = SingletonPersistentBehaviour<AvatarImages>.Instance.GetSprite(m_avatarInfo.Male, AvatarImages.AvatarPart.Eyes, m_avatarInfo.EyeId);
        Nose.sprite = SingletonPersistentBehaviour<AvatarImages>.Instance.GetSprite(m_avatarInfo.Male, AvatarImages.AvatarPart.Nose, m_avatarInfo.NoseId);
        Mouth.sprite = SingletonPersistentBehaviour<AvatarImages>.Instance.GetSprite(m_avatarInfo.Male, AvatarImages.AvatarPart.Mouth, m_avatarInfo.MouthId);
    }

    public bool UseFacebookProfilePicture()
    {
        return m_avatarInfo.FacebookProfilePicture;
    }

    /// <summary>
    /// Parses a serialized avatar string into an AvatarInfo, then takes the same path as the other
    /// overload.
    /// </summary>
    public void SetImage(string imageData)
    {
        SetImage(new AvatarInfo(imageData));
    }

    public void SetFacebookUid(string fbUid)
    {
        // Only forces the Facebook frame on when the stored info asks for it; otherwise the frames
        // stay as SetImage left them, but the updater below is still configured.
        if (m_avatarInfo.FacebookProfilePicture)
        {
            CharacterFrame.SetActive(false);
            FacebookFrame.SetActive(true);
        }

        // The true argument finds the updater even while the Facebook frame is inactive.
        FacebookPictureUpdater pictureUpdater = FacebookFrame.GetComponentInChildren<FacebookPictureUpdater>(true);
        pictureUpdater.Self = false;
        pictureUpdater.ID = fbUid;

        pictureUpdater.Refresh();
    }

    public void Refresh()
    {
        // Icons showing other players (OwnAvatar false) are never changed here and keep what
        // SetImage gave them.
        if (OwnAvatar && GameProgress.Current.AvatarData != null)
        {
            SetImage(GameProgress.Current.AvatarData);
        }
    }

    void OnEnable()
    {
        // Refreshes first so the icon is current on show, then subscribes for later changes.
        Refresh();
        GameProgress.OnAvatarUpdated += Refresh;
    }

    void OnDisable()
    {
        // Unsubscribing on disable stops hidden or destroyed icons from being refreshed by the
        // static event.
        GameProgress.OnAvatarUpdated -= Refresh;
    }
}

/*
 * Wraps the Facebook SDK behind a singleton. Login asks for profile and friends permissions, and
 * on success RefreshAllOwnData sends three separate Graph requests. Their callbacks fill in the
 * own name, write the friend IDs into FacebookHandler's cache, and store the own profile picture
 * as a PNG file. The callbacks run whenever the SDK answers, so GetOwnName stays null until the
 * name request has come back.
 */
using System.Collections.Generic;
using System.IO;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Talks to the Facebook SDK for FacebookHandler: sign-in, own name, friends and profile pictures.
/// </summary>
public class FacebookConnect : SingletonBehaviour<FacebookConnect>
{
    /// <summary>
    /// Null until the name request succeeds, and null again after Logout.
    /// </summary>
    private string m_ownName;

    public void Login()
    {
        FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, OnLogin);
    }

    private void OnLogin(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            RefreshAllOwnData();
        }
        else
        {
            Debug.LogWarning("Facebook login failed: " + result.Error);
        }
    }

    public void Logout()
    {
        FB.LogOut();
        m_ownName = null;
    }

    public string GetUserId()
    {
        // Null while signed out; RefreshAllOwnData checks the sign-in first, so the picture fetch
        // there always gets a real ID.
        return FB.IsLoggedIn ? AccessToken.CurrentAccessToken.UserId : null;
    }

    public string GetOwnName()
    {
        return m_ownName;
    }

    public void RefreshAllOwnData()
    {
        if (!FB.IsLoggedIn)
        {
            return;
        }

        // The three requests are not ordered against each other, and each callback handles only
        // its own result.
        FB.API("/me?fields=id,name", HttpMethod.GET, OnOwnData);
        FB.API("/me/friends?fields=id", HttpMethod.GET, OnFriends);
        FetchAndSaveProfilePicture(GetUserId());
    }

    private void OnOwnData(IGraphResult result)
    {
        if (string.IsNullOrEmpty(result.Error))
        {
            m_ownName = (string)result.ResultDictionary["name"];
        }
    }

    private void OnFriends(IGraphResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
        {
            return;
        }

        var friendIds = new List<string>();
        // Each entry of "data" is a dictionary holding at least an "id". The new list replaces the
        // whole cached friend list and is saved at once.
        foreach (object friend in (IEnumerable<object>)result.ResultDictionary["data"])
        {
            friendIds.Add((string)((IDictionary<string, object>)friend)["id"]);
        }

        FacebookHandler handler = SingletonBehaviour<FacebookHandler>.Instance;
        handler.Cache.FriendList = friendIds;
        handler.SaveCache();
    }

    /// <summary>
    /// Writes the picture as PNG to the file FacebookHandler reads its cached pictures from.
    /// </summary>
    public void FetchAndSaveProfilePicture(string id)
    {
        FB.API("/" + id + "/picture?type=square", HttpMethod.GET, result =>
        {
            if (!string.IsNullOrEmpty(result.Error) || result.Texture == null)
            {
                return;
            }

            // The file name is a hash of the ID plus FacebookHandler's salt, so one ID always maps
            // to the same file and a newer picture overwrites the old one.
            int hashCodeInt = Animator.StringToHash(id + FacebookHandler.FILENAME_SALT);
            File.WriteAllBytes(JsonUtil.LocalFullname(hashCodeInt + ".png"), result.Texture.EncodeToPNG());
        });
    }
}

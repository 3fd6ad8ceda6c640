/*
 * Fronts Facebook login and profile data, passing login, logout, user id and name requests to the
 * FacebookConnect singleton and reading login state from the Facebook SDK. A friend-list cache
 * lives in a JSON file through JsonUtil: OnEnable loads it, and logout replaces it with an empty
 * one and saves it. OnEnable also registers FacebookConnect's RefreshAllOwnData to run when
 * GameProgress finishes initializing. Profile pictures are read from local PNG files named by a
 * salted hash of the user id.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Facebook.Unity;

public class FacebookHandler : SingletonBehaviour<FacebookHandler>
{
	// Caching stuff
	private const string FACEBOOK_CACHE_FILE = "facebook_cache.json";
	public const string FILENAME_SALT = "fd&#GD8";

	public class FacebookCache
	{
		public List<string> FriendList;

		public FacebookCache()
		{
			FriendList = new List<string>();
		}
	}

	public FacebookCache Cache;
	public string AnalyticsLatestSource;

	void OnEnable ()
	{
		LoadCache ();

		SingletonPersistentBehaviour<GameProgress>.Instance.AddInitializationCompleteListener(SingletonBehaviour<FacebookConnect>.Instance.RefreshAllOwnData);
	}

	public bool IsLoggedIn()
	{
		return FB.IsLoggedIn;
	}

    public void Login()
    {
        if (!FB.IsLoggedIn)
        {
            SingletonBehaviour<FacebookConnect>.Instance.Login();
        }
    }

	public void Logout()
	{
		if (FB.IsLoggedIn) {
			SingletonBehaviour<FacebookConnect>.Instance.Logout();
			ClearCache ();
		}
	}

	public string GetOwnUserId()
	{
		return SingletonBehaviour<FacebookConnect>.Instance.GetUserId ();
	}

	public string GetOwnName()
	{
		return SingletonBehaviour<FacebookConnect>.Instance.GetOwnName ();
	}

	public Sprite GetOwnProfilePicture()
	{
		if (!IsLoggedIn())
		{
			return null;
		}
		string id = GetOwnUserId ();
		if (id == null)
			return null;
		return GetProfilePicture (id);
    }

    /* Will try to get the profile picture via the id, and, if fetched, will cache it. */
    public Sprite GetProfilePicture(string id)
    {
        if (id == null)
            return null;

        // Does data exist in the cache?
        Sprite cachedSprite = LoadCachedProfilePicture(id);
        if (cachedSprite != null)
        {
            return cachedSprite;
        }

        // Fetch it from Facebook
        SingletonBehaviour<FacebookConnect>.Instance.FetchAndSaveProfilePicture(id);

        // cachedSprite is still null here, so a cache miss returns null after requesting the
        // fetch. The picture comes back only from a later call that finds the file.
        return cachedSprite;
    }


    private Sprite LoadCachedProfilePicture(string id)
    {
        // Animator.StringToHash turns id plus salt into an int, which may be negative. The same id
        // maps to the same file name.
        var hashCodeInt = Animator.StringToHash(id + FILENAME_SALT);
        string cachedFile = JsonUtil.LocalFullname(hashCodeInt + ".png");
        if (File.Exists(cachedFile))
        {
            byte[] dataBytes = File.ReadAllBytes(cachedFile);
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(dataBytes);
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }

        return null;
    }

    #region Caching
    private void LoadCache()
	{
		// A missing or unreadable cache file, or a null load result, leaves an empty cache instead
		// of an error.
		try
		{
			Cache = JsonUtil.Load<FacebookCache> (FACEBOOK_CACHE_FILE);
			if (Cache == null)
				Cache = new FacebookCache ();
		}
		catch (System.Exception)
		{
			Cache = new FacebookCache ();
		}
	}

	public void ClearCache()
	{
		Cache = new FacebookCache ();
		SaveCache ();
	}

	public void SaveCache()
	{
		JsonUtil.Save (Cache, FACEBOOK_CACHE_FILE);
	}
	#endregion
}

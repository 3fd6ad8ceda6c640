/*
 * Tests that wire avatar icons, a Facebook handler and a steal-target card from bare GameObjects
 * with SceneTest's Root, Child and Frames helpers, then check which frames, parts, pictures and
 * texts end up shown. Icon and Facebook build the shared fixtures: an AvatarImages object whose
 * sprite names equal the expected part names, and one object carrying FacebookConnect,
 * FacebookHandler and GameProgress. Objects are activated only once wired, and each test logs in
 * itself where it needs a session.
 */
using System.IO;
using System.Linq;
using BT.GameShared;
using Facebook.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AvatarFacebookTests : SceneTest
{
    /// <summary>
    /// Avatar JSON and the sprite names each should show, in the Face, Hair, Eyebrows, Eyes, Nose,
    /// Mouth order that Shown reads. The Man string sets no part ids, and its expected parts use
    /// index 0.
    /// </summary>
    const string Man = "{\"Male\":true}";
    const string FacebookWoman = "{\"FacebookProfilePicture\":true,\"FaceId\":2,\"HairId\":2,\"EyebrowId\":2,\"EyeId\":2,\"NoseId\":2,\"MouthId\":2}";
    const string ManParts = "MaleFace0,MaleHair0,MaleEyebrows0,MaleEyes0,MaleNose0,MaleMouth0";
    const string WomanParts = "FemaleFace2,FemaleHair2,FemaleEyebrows2,FemaleEyes2,FemaleNose2,FemaleMouth2";

    /// <summary>
    /// xUnit builds a new instance per test, so every test begins logged out.
    /// </summary>
    public AvatarFacebookTests()
    {
        FB.LogOut();
    }

    static T Add<T>(GameObject parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    AvatarIcon Icon(GameObject parent)
    {
        GameObject images = Root("AvatarImages");
        // Each sprite sits on a 1x1 texture and is named exactly like an entry of ManParts or
        // WomanParts, so Shown can compare by name.
        images.AddComponent<AvatarImages>().Sprites = (ManParts + "," + WomanParts).Split(',').Select(name =>
        {
            Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            sprite.name = name;
            return sprite;
        }).ToArray();
        images.SetActive(true);
        var icon = Add<AvatarIcon>(parent, "Icon");
        icon.CharacterFrame = Child(icon.gameObject, "Character");
        icon.FacebookFrame = Child(icon.gameObject, "Facebook");
        Add<Image>(icon.FacebookFrame, "Picture").gameObject.AddComponent<FacebookPictureUpdater>();
        // p[0] to p[5] are assigned in Shown's order, so the joined names line up with the
        // constants.
        Image[] p = Enumerable.Range(0, 6).Select(i => Add<Image>(icon.CharacterFrame, "Part" + i)).ToArray();
        icon.Face = p[0]; icon.Hair = p[1]; icon.Eyebrows = p[2]; icon.Eyes = p[3]; icon.Nose = p[4]; icon.Mouth = p[5];
        return icon;
    }

    static string Shown(AvatarIcon i)
    {
        return string.Join(",", new[] { i.Face, i.Hair, i.Eyebrows, i.Eyes, i.Nose, i.Mouth }.Select(image => image.sprite.name));
    }

    FacebookHandler Facebook()
    {
        GameObject go = Root("Facebook");
        go.AddComponent<FacebookConnect>();
        FacebookHandler handler = go.AddComponent<FacebookHandler>();
        go.AddComponent<GameProgress>();
        go.SetActive(true);
        return handler;
    }

    [Fact]
    public void AvatarIconShowsPartsOrFacebookFrameAndFollowsOwnAvatar()
    {
        FB.LogInWithReadPermissions(null, null);
        Facebook();
        GameObject root = Root("Root");
        AvatarIcon icon = Icon(root);
        root.SetActive(true);

        // A Facebook-flagged avatar still sets its parts but shows the Facebook frame. A plain one
        // shows the character frame.
        icon.SetImage(FacebookWoman);
        Assert.Equal(WomanParts, Shown(icon));
        Assert.True(icon.FacebookFrame.activeSelf && !icon.CharacterFrame.activeSelf);
        icon.SetImage(Man);
        Assert.Equal(ManParts, Shown(icon));
        Assert.True(icon.CharacterFrame.activeSelf && !icon.FacebookFrame.activeSelf);

        // With OwnAvatar set, the icon follows GameProgress.Current when OnAvatarUpdated fires,
        // without a SetImage call.
        icon.OwnAvatar = true;
        var picture = icon.FacebookFrame.GetComponentInChildren<FacebookPictureUpdater>(true);
        picture.Self = true;
        GameProgress.Current = new PlayerData { AvatarData = FacebookWoman };
        GameProgress.OnAvatarUpdated.Invoke();
        Assert.Equal(WomanParts, Shown(icon));
        Frames(2, 0.6f);
        Assert.NotNull(picture.GetComponent<Image>().sprite);
    }

    [Fact]
    public void FacebookRefreshesOwnDataAndOnlyARealLogoutClearsTheCache()
    {
        FB.LogInWithReadPermissions(null, null);
        FacebookHandler handler = Facebook();
        Assert.Equal(FB.LocalUserName, handler.GetOwnName());
        Assert.NotNull(handler.GetOwnProfilePicture());

        // The first Logout saves an empty friend list to facebook_cache.json. A second Logout
        // leaves the in-memory entry in place.
        handler.Cache.FriendList.Add("7");
        handler.Logout();
        Assert.Empty(JsonUtil.Load<FacebookHandler.FacebookCache>("facebook_cache.json").FriendList);
        handler.Cache.FriendList.Add("7");
        handler.Logout();
        Assert.Single(handler.Cache.FriendList);

        // Login refreshes the own id and name and empties the friend list.
        handler.Login();
        Assert.Equal(FB.LocalUserId, handler.GetOwnUserId());
        Assert.Equal(FB.LocalUserName, handler.GetOwnName());
        Assert.Empty(handler.Cache.FriendList);
    }

    [Fact]
    public void FacebookLoadsItsCacheOnEnableAndFetchesMissingPictures()
    {
        JsonUtil.Save(new FacebookHandler.FacebookCache { FriendList = { "7" } }, "facebook_cache.json");
        FacebookHandler handler = Facebook();
        Assert.Equal(new[] { "7" }, handler.Cache.FriendList);
        handler.enabled = false;
        // Re-enabling reloads the cache, and unreadable JSON yields an empty friend list instead
        // of an exception.
        File.WriteAllText(JsonUtil.LocalFullname("facebook_cache.json"), "{broken");
        handler.enabled = true;
        Assert.Empty(handler.Cache.FriendList);

        // The first request for an uncached id returns null and writes the fetched picture to a
        // file named from StringToHash of the id plus FILENAME_SALT. The next request reads it
        // back.
        Assert.Null(handler.GetProfilePicture("42"));
        Assert.True(File.Exists(JsonUtil.LocalFullname(Animator.StringToHash("42" + FacebookHandler.FILENAME_SALT) + ".png")));
        Assert.Equal(50, handler.GetProfilePicture("42").texture.width);
    }

    [Fact]
    public void StealTargetSelectorHidesTheRivalThenRevealsItsCustomers()
    {
        Facebook();
        GameObject card = Root("Card");
        var s = card.AddComponent<StealTargetSelector>();
        card.AddComponent<Animator>();
        card.AddComponent<Button>();
        s.NormalBackground = Add<Image>(card, "Normal");
        s.KingBackground = Add<Image>(card, "King");
        s.HiddenBackground = Add<Image>(card, "Hidden");
        s.RevengeIcon = Add<Image>(card, "Revenge");
        s.PlayerName = Add<TextMeshProUGUI>(card, "Name");
        s.CustomerDetails = Child(card, "Details");
        s.CustomerCount = Add<TextMeshProUGUI>(card, "Count");
        s.SelectionFrame = Child(card, "Frame");
        s.DefaultIcon = Child(card, "Default");
        s.CustomerParticles = Add<ParticleSystem>(card, "Particles").gameObject;
        s.AvatarIcon = Icon(card);
        card.SetActive(true);

        // ShowTarget starts hidden: the hidden background shows, the default icon is off, and the
        // picture updater takes the FacebookUID as its ID. The sprite arrives only after frames
        // pass.
        s.ShowTarget(new StealTarget { Name = "Rival", Customers = 12345, Avatar = FacebookWoman, FacebookUID = 42 });
        var picture = s.AvatarIcon.GetComponentInChildren<FacebookPictureUpdater>();
        Assert.True(s.HiddenBackground.gameObject.activeSelf && !s.DefaultIcon.activeSelf);
        Assert.Equal("42", picture.ID);
        Assert.Null(picture.GetComponent<Image>().sprite);
        Frames(2, 0.6f);
        Assert.NotNull(picture.GetComponent<Image>().sprite);

        s.RevealTarget(true, false);
        // RevealTarget writes the count with a thousands separator and swaps to the normal
        // background.
        Assert.Equal("12,345", s.CustomerCount.text);
        Assert.True(s.NormalBackground.gameObject.activeSelf && !s.HiddenBackground.gameObject.activeSelf);

        // Showing a new target reuses the same updater and moves it to the new ID. An avatar
        // without the Facebook flag switches to the character frame.
        s.ShowTarget(new StealTarget { Name = "Drawn", Avatar = Man, FacebookUID = 43 });
        Assert.True(s.AvatarIcon.CharacterFrame.activeSelf && picture.ID == "43");
    }
}

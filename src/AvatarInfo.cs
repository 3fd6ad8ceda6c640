using Newtonsoft.Json;

/// <summary>
/// The parts of an avatar, read from its JSON string.
/// </summary>
public class AvatarInfo
{
    public bool FacebookProfilePicture;
    public bool Male;
    public int FaceId;
    public int HairId;
    public int EyebrowId;
    public int EyeId;
    public int NoseId;
    public int MouthId;

    public AvatarInfo(string json)
    {
        JsonConvert.PopulateObject(json, this);
    }
}

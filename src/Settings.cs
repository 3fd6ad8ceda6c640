/// <summary>
/// The player's settings, saved by GameProgress.
/// </summary>
public class Settings
{
    public bool VideoShown = true;
    public bool Sound = true;
    public int AndroidNotificationIndex;
}

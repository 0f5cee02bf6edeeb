/// <summary>
/// A row of the logo voice table (JPVoiceTableManager): a voice line played on a logo screen.
/// logoType is a JPVoiceTableManager.LogoVoiceType; voiceName the sound's resource name.
/// </summary>
public class JPVoiceTable
{
    public int voiceId;
    public int logoType;
    public string voiceName;
}

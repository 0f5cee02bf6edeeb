/// <summary>
/// Button touch sounds SoundManager.PlayTouchSound plays.
/// </summary>
public enum UITouchSoundType
{
    ButtonOK,
    ButtonCancel,
    Popup,
}

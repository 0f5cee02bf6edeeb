/// <summary>
/// The player's display options of one creature (CreatureOptionManager): isShowSoulGear[i] is
/// whether the soul gear of part i + 1 is shown on its model.
/// </summary>
public class CreatureOption
{
    public const int SoulGearPartCount = 3;

    public int dataId;
    public bool[] isShowSoulGear = new bool[SoulGearPartCount];
}

/// <summary>
/// One equipment dictionary entry unlocked by a reward.
/// </summary>
public class EquipBook
{
    public long book_idx;
    public string equip_code;
}

/// <summary>
/// Mastery view events; Init is raised after learned grades apply and reservations drop.
/// </summary>
public enum LordSkillMsteryEventType
{
    Init,
    MasteryPurchase,
}

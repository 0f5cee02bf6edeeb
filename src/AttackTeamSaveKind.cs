/// <summary>
/// Two kinds of attack team save: ChangeTeamName and AttackTeamIndexChange.
/// </summary>
public enum AttackTeamSaveKind
{
    ChangeTeamName,
    AttackTeamIndexChange,
}

/// <summary>
/// Names agreement events; ConfirmAdultAge is the one value it declares.
/// </summary>
public enum GameAgreementEvent
{
    ConfirmAdultAge,
}

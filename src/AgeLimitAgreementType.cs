/// <summary>
/// Outcome of checking an entered birth date against the age limit.
/// </summary>
public enum AgeLimitAgreementType
{
    InputFail,
    Kid,
    Adult,
}

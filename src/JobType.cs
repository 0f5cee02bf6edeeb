/// <summary>
/// A creature's job (the table's creatureType); also a string table key. None is any job.
/// </summary>
public enum JobType
{
    None,
}

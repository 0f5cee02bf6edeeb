using UnityEngine;

/// <summary>
/// The condition of a dungeon event (GameEvent.trigger). An event file names the trigger's class
/// and its parameters on one line, fields split by '|', the class name first; LoadGameEvent adds
/// the class named there and hands it the fields. Each kind of trigger is a subclass that says
/// when its condition is met (CheckCondition). A restored trigger's line has one more field at the
/// end: "1" when it had already fired.
/// </summary>
public abstract class EventTrigger : MonoBehaviour
{
    /// <summary>
    /// The line's fields, the class name first.
    /// </summary>
    public string[] csvData = new string[0];
    public bool isTriggered;
    /// <summary>
    /// Set when the trigger was made from a saved game rather than from the dungeon's file.
    /// </summary>
    public bool isRestored;

    /// <summary>
    /// Sets the trigger up from its line of the dungeon's event file.
    /// </summary>
    public void SelfCreateTrigger(string[] data)
    {
        csvData = data != null ? (string[])data.Clone() : new string[0];
        isRestored = false;
        isTriggered = false;
        SetupTrigger(csvData);
    }

    /// <summary>
    /// Sets the trigger up from its saved line: the dungeon file's fields, then whether it had fired.
    /// </summary>
    public void DeserializeAsCsv(string[] data)
    {
        if (data == null || data.Length == 0)
        {
            SelfCreateTrigger(data);
            isRestored = true;
            return;
        }

        string[] fields = new string[data.Length - 1];
        System.Array.Copy(data, fields, fields.Length);
        SelfCreateTrigger(fields);
        isRestored = true;
        isTriggered = data[data.Length - 1].Trim() == "1";
    }

    /// <summary>
    /// Whether the trigger has fired; it fires the first time its condition is met and stays so.
    /// </summary>
    public bool IsTriggered()
    {
        if (!isTriggered && CheckCondition())
            isTriggered = true;
        return isTriggered;
    }

    /// <summary>
    /// Reads the subclass's parameters from the line's fields.
    /// </summary>
    protected abstract void SetupTrigger(string[] data);

    protected abstract bool CheckCondition();
}

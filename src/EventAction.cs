using UnityEngine;

/// <summary>
/// One action of a dungeon event (spawn, dialog, camera…), run in order when the event's trigger
/// fires. Like a trigger it is named and set up by a line of the event file, fields split by '|',
/// the class name first; each kind of action is a subclass that does its work in OnExecute and
/// calls Finish when done (at once or frames later). A restored action's line has one more field
/// at the end: "1" when it had already run.
/// </summary>
public abstract class EventAction : MonoBehaviour
{
    public string[] csvData = new string[0];
    public bool isStarted;
    public bool isFinished;
    public bool isRestored;

    public void SelfSetupData(string[] data)
    {
        csvData = data != null ? (string[])data.Clone() : new string[0];
        isRestored = false;
        isStarted = false;
        isFinished = false;
        SetupAction(csvData);
    }

    public void DeserializeAsCsv(string[] data)
    {
        if (data == null || data.Length == 0)
        {
            SelfSetupData(data);
            isRestored = true;
            return;
        }

        string[] fields = new string[data.Length - 1];
        System.Array.Copy(data, fields, fields.Length);
        SelfSetupData(fields);
        isRestored = true;
        if (data[data.Length - 1].Trim() == "1")
        {
            isStarted = true;
            isFinished = true;
        }
    }

    /// <summary>
    /// Starts the action (once).
    /// </summary>
    public void Execute()
    {
        if (isStarted)
            return;
        isStarted = true;
        OnExecute();
    }

    protected abstract void SetupAction(string[] data);

    protected abstract void OnExecute();
}

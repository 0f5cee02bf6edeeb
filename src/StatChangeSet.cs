using System.Collections.Generic;

/// <summary>
/// The history of one stat of a stage object (its HP): the value before the first change and each
/// change since, in order. A change holds the stat's value after it, not the difference, so the
/// last change is the current value. The game snapshot keeps the changes as they are (plain
/// fields), which is why a cause names its causer by ids rather than holding the object.
/// </summary>
public class StatChangeSet
{
    public class Change
    {
        /// <summary>
        /// What made a change: when (turn), how (kind) and who (the causing object's instance id
        /// and data id, -1 when there was none), with the value, skill and effect involved.
        /// </summary>
        public class Cause
        {
            public int turnNo;
            public StatChangeCauseKind kind;
            public int causerInstanceId = -1;
            public int causerDataId = -1;
            public int value;
            public int skillId;
            public int effectIndex;
        }

        /// <summary>
        /// The stat's value after the change.
        /// </summary>
        public int value;
        public Cause cause;

        public Change()
        {
        }

        public Change(int value, Cause cause)
        {
            this.value = value;
            this.cause = cause;
        }
    }

    /// <summary>
    /// The value before the first change; -1 when it is not known (a history that starts with the
    /// restore of a game).
    /// </summary>
    public int initValue = -1;
    public List<Change> changes = new List<Change>();

    /// <summary>
    /// The value after the last change, or initValue when nothing has changed yet.
    /// </summary>
    public int currentValue
    {
        get { return changes.Count > 0 ? changes[changes.Count - 1].value : initValue; }
    }

    public static Change.Cause CreateChangeCause(int turnNo, Character causer, StatChangeCauseKind kind, int value, int skillId, int effectIndex)
    {
        Change.Cause cause = new Change.Cause();
        cause.turnNo = turnNo;
        cause.kind = kind;
        if (causer != null)
        {
            cause.causerInstanceId = causer.instanceID;
            cause.causerDataId = causer.data.dataId;
        }
        cause.value = value;
        cause.skillId = skillId;
        cause.effectIndex = effectIndex;
        return cause;
    }

    /// <summary>
    /// Starts a new history from value.
    /// </summary>
    public void Init(int initValue)
    {
        this.initValue = initValue;
        changes.Clear();
    }

    public void AddChange(int value, Change.Cause cause)
    {
        changes.Add(new Change(value, cause));
    }

    /// <summary>
    /// Takes a saved history: a copy of its changes (the list stays the caller's) and its init value.
    /// </summary>
    public void RestoreChanges(List<Change> savedChanges, int savedInitValue)
    {
        changes.Clear();
        if (savedChanges != null)
            changes.AddRange(savedChanges);
        initValue = savedInitValue;
    }
}

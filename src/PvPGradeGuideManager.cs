using System;

/// <summary>
/// The PVP grade guide table (Tables/PvPGradeGuideManager.json): how each grade looks and what it
/// requires, kept lowest grade first.
/// </summary>
public class PvPGradeGuideManager
{
    public static PvPGradeGuideManager instance = new PvPGradeGuideManager();

    public PvPGradeGuide[] data;

    public PvPGradeGuideManager()
    {
        data = GameTable.Load<PvPGradeGuide>("PvPGradeGuideManager");
        Array.Sort(data, (x, y) => x.grade.CompareTo(y.grade));
    }

    /// <summary>
    /// The row of a grade; null for a grade the table lacks (-1: no grade yet).
    /// </summary>
    public static PvPGradeGuide GetData(int grade)
    {
        return Array.Find(instance.data, row => row.grade == grade);
    }

    /// <summary>
    /// The row at a place in grade order: from the highest grade down when isDescending (the
    /// grade list shows the top grade first), else from the lowest up. Null past the end.
    /// </summary>
    public PvPGradeGuide GetDataByIndex(int index, bool isDescending)
    {
        if (index < 0 || index >= data.Length)
            return null;
        return isDescending ? data[data.Length - 1 - index] : data[index];
    }
}

using System;
using System.Collections.Generic;

/// <summary>
/// Random nicknames for a new account (Tables/NickNameManager.json): a front word and a back
/// word, together no longer than a nickname may be.
/// </summary>
public class NickNameManager
{
    public const int FrontPart = 0;
    public const int BackPart = 1;

    public static NickNameManager instance = new NickNameManager();

    public NickNameWord[] data;

    public NickNameManager()
    {
        data = GameTable.Load<NickNameWord>("NickNameManager");
    }

    /// <summary>
    /// A random front word followed by a random back word that fits GameRule.MaxNickNameLength
    /// with it; a front word alone when none fits, empty when the table has no front word.
    /// </summary>
    public string GetRandomNickName()
    {
        List<string> fronts = GetWords(FrontPart, GameRule.MaxNickNameLength);
        if (fronts.Count == 0)
        {
            return string.Empty;
        }

        string front = fronts[UtilFunc.RandomRange(0, fronts.Count - 1)];
        List<string> backs = GetWords(BackPart, GameRule.MaxNickNameLength - front.Length);
        if (backs.Count == 0)
        {
            return front;
        }
        return front + backs[UtilFunc.RandomRange(0, backs.Count - 1)];
    }

    private List<string> GetWords(int part, int maxLength)
    {
        List<string> words = new List<string>();
        foreach (NickNameWord row in data)
        {
            if (row.part == part && string.IsNullOrEmpty(row.word) == false && row.word.Length <= maxLength)
            {
                words.Add(row.word);
            }
        }
        return words;
    }
}

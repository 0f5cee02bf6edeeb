using System;
using System.Collections.Generic;
using Ionic.Zlib;

/// <summary>
/// The trace of a battle that a result or wave request carries as replay_data when the server
/// should look at the run (an abusing score, a dungeon or lord marked for replays, another issue).
/// The trace is a list of lines: "W|wave" when a wave is reported, "C|id|level|hp/maxHp|mp/maxMp"
/// for each creature on the field at that moment, "R" where a saved battle was resumed. It is
/// handed over deflated and Base64 (CompressedTraceLog), the form the game snapshot keeps too.
/// </summary>
public class StatChangeTraceLogManager
{
    public static StatChangeTraceLogManager instance = new StatChangeTraceLogManager();

    public const int MaxLineCount = 4000;

    /// <summary>
    /// The "no other issue" value of AnotherIsueToSendReplay, under each name the code uses.
    /// </summary>
    public static class AnotherIssueToSend
    {
        public const AbusingScoreCauseKind NoSend = AbusingScoreCauseKind.None;
    }

    public static class AnotherIsueToSendReplayType
    {
        public const AbusingScoreCauseKind NoIssue = AbusingScoreCauseKind.None;
    }

    public static class eAnotherIssueToSendReplay
    {
        public const AbusingScoreCauseKind None = AbusingScoreCauseKind.None;
    }

    /// <summary>
    /// Set when the dungeon being played asks for its replay.
    /// </summary>
    public bool IsDungeonToSendReplay;

    /// <summary>
    /// Why the run has to send its replay besides the dungeon asking for it; None for no reason.
    /// </summary>
    public AbusingScoreCauseKind AnotherIsueToSendReplay = AbusingScoreCauseKind.None;

    /// <summary>
    /// The wave last reported (0 before the first).
    /// </summary>
    public int waveCount;

    private readonly List<string> lines = new List<string>();

    /// <summary>
    /// Writes a creature's state into the trace: its id, and with withStats its level, HP and MP.
    /// </summary>
    public void AddCreatureTraceLog(Character creature, bool withStats)
    {
        if (creature == null)
            return;

        if (withStats && creature.stats != null)
        {
            AddLine(string.Format("C|{0}|{1}|{2}/{3}|{4}/{5}", creature.instanceID, creature.stats.level,
                creature.stats.hp, creature.stats.maxHp, creature.stats.mp, creature.stats.maxMp));
        }
        else
        {
            AddLine(string.Format("C|{0}", creature.instanceID));
        }
    }

    /// <summary>
    /// The wave being reported: remembered and written into the trace.
    /// </summary>
    public void SetWaveCount(int count)
    {
        waveCount = count;
        AddLine("W|" + count);
    }

    /// <summary>
    /// The trace deflated and Base64; an empty string when there is no trace.
    /// </summary>
    public string CompressedTraceLog()
    {
        if (lines.Count == 0)
            return string.Empty;

        byte[] compressed = DeflateStream.CompressString(string.Join("\n", lines));
        return Convert.ToBase64String(compressed);
    }

    /// <summary>
    /// Takes back a trace a game snapshot kept (CompressedTraceLog's form); a text that is not in
    /// that form is kept as plain lines. Null or empty starts an empty trace.
    /// </summary>
    public void RestoreTraceLog(string traceLog)
    {
        lines.Clear();
        waveCount = 0;
        if (string.IsNullOrEmpty(traceLog))
            return;

        string text;
        try
        {
            text = DeflateStream.UncompressString(Convert.FromBase64String(traceLog));
        }
        catch (Exception)
        {
            text = traceLog;
        }

        foreach (string line in text.Split('\n'))
        {
            if (line.Length == 0)
                continue;
            AddLine(line);

            int wave;
            if (line.StartsWith("W|", StringComparison.Ordinal) && int.TryParse(line.Substring(2), out wave))
                waveCount = wave;
        }
    }

    /// <summary>
    /// A restored battle goes on: the trace marks where it was resumed.
    /// </summary>
    public void ResumeGame()
    {
        AddLine("R");
    }

    private void AddLine(string line)
    {
        lines.Add(line);
        if (lines.Count > MaxLineCount)
            lines.RemoveRange(0, lines.Count - MaxLineCount);
    }
}

//==================================================================//
/// Result Packet :: GET_ATTACK_TEAM
/// 공격팀 목록
//==================================================================//
using System.Collections.Generic;

public class Result_GET_ATTACK_TEAM : ResultPacket
{
    /// <summary>
    /// Index of the team last played.
    /// </summary>
    public int active_slot;
    /// <summary>
    /// Creature indexes of five teams of five, row by row (team 2, slot 3 is index 13).
    /// </summary>
    public long[] attack_teams;
    /// <summary>
    /// Team names keyed by team index; a team without an entry has no name.
    /// </summary>
    public TeamNameTable attack_team_name;

    /// <summary>
    /// JSON object keys are text, so the names are kept under the index's digits and read by
    /// the index.
    /// </summary>
    public class TeamNameTable : Dictionary<string, string>
    {
        public bool ContainsKey(short teamIndex)
        {
            return ContainsKey(teamIndex.ToString());
        }

        public string this[short teamIndex]
        {
            get { return this[teamIndex.ToString()]; }
        }
    }
}

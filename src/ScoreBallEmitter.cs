using UnityEngine;

/// <summary>
/// Sends score balls flying to a material slot of the disassembly screen (the balls are art this
/// slice lacks).
/// </summary>
public class ScoreBallEmitter : MonoBehaviour
{
}

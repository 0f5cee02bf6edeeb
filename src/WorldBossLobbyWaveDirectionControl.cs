using UnityEngine;

/// <summary>
/// The waves of the world boss lobby's departure direction: while it shows, each wave drifts along
/// at waveSpeed and, past waveLength, starts again from where it was placed. The lobby puts the
/// waves back at their places (InitWaveObjTransform) each time the departure starts.
/// </summary>
public class WorldBossLobbyWaveDirectionControl : MonoBehaviour
{
    [SerializeField]
    private GameObject[] uiWaveObjects;

    /// <summary>
    /// Drift of the waves, in units a second.
    /// </summary>
    public Vector3 waveSpeed = new Vector3(-60f, 0f, 0f);

    /// <summary>
    /// How far a wave drifts before it starts again.
    /// </summary>
    public float waveLength = 240f;

    private Vector3[] startPositions;

    private void Awake()
    {
        RecordStartPositions();
    }

    private void Update()
    {
        if (uiWaveObjects == null || startPositions == null)
            return;

        Vector3 step = waveSpeed * Time.deltaTime;
        for (int i = 0; i < uiWaveObjects.Length && i < startPositions.Length; ++i)
        {
            if (uiWaveObjects[i] == null)
                continue;

            Transform wave = uiWaveObjects[i].transform;
            Vector3 position = wave.localPosition + step;
            if ((position - startPositions[i]).magnitude >= waveLength)
                position = startPositions[i];
            wave.localPosition = position;
        }
    }

    /// <summary>
    /// Puts every wave back where it was placed, shown.
    /// </summary>
    public void InitWaveObjTransform()
    {
        if (startPositions == null)
            RecordStartPositions();
        if (uiWaveObjects == null)
            return;

        for (int i = 0; i < uiWaveObjects.Length && i < startPositions.Length; ++i)
        {
            if (uiWaveObjects[i] == null)
                continue;
            uiWaveObjects[i].transform.localPosition = startPositions[i];
            uiWaveObjects[i].SetActive(true);
        }
    }

    private void RecordStartPositions()
    {
        if (uiWaveObjects == null)
            return;

        startPositions = new Vector3[uiWaveObjects.Length];
        for (int i = 0; i < uiWaveObjects.Length; ++i)
        {
            if (uiWaveObjects[i] != null)
                startPositions[i] = uiWaveObjects[i].transform.localPosition;
        }
    }
}

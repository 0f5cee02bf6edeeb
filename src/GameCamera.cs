using UnityEngine;

/// <summary>
/// The battle camera. MoveTo points it at a tile (plus an offset on the map), at once or over
/// MoveTime seconds; the camera keeps the distance it had to the point it looked at. The last
/// target is kept even while there is no camera, and a camera that wakes up looks there.
/// </summary>
public class GameCamera : MonoBehaviour
{
    public const float MoveTime = 0.3f;

    public static GameCamera instance;

    /// <summary>
    /// The tile and the point the camera was last told to look at.
    /// </summary>
    public static GameMapTile targetTile;
    public static Vector3 targetPosition;
    public static bool hasTarget;

    /// <summary>
    /// Where the camera stands relative to the point it looks at.
    /// </summary>
    public Vector3 viewOffset;
    public bool isMoving;

    private Vector3 moveFrom;
    private float moveElapsed;

    public static void MoveTo(GameMapTile tile, float offsetX, float offsetY, bool isSmooth = true)
    {
        if (tile == null)
            return;

        targetTile = tile;
        targetPosition = tile.transform.position + new Vector3(offsetX, 0.0f, offsetY);
        hasTarget = true;

        if (instance != null)
            instance.StartMove(isSmooth);
    }

    void Awake()
    {
        instance = this;
        viewOffset = transform.position;
        if (hasTarget)
            StartMove(false);
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    void Update()
    {
        if (!isMoving)
            return;

        moveElapsed += Time.deltaTime;
        float t = Mathf.Clamp01(moveElapsed / MoveTime);
        transform.position = Vector3.Lerp(moveFrom, targetPosition + viewOffset, t);
        if (t >= 1.0f)
            isMoving = false;
    }

    private void StartMove(bool isSmooth)
    {
        if (!isSmooth)
        {
            isMoving = false;
            transform.position = targetPosition + viewOffset;
            return;
        }

        moveFrom = transform.position;
        moveElapsed = 0.0f;
        isMoving = true;
    }
}

/// <summary>
/// Battle state shared by the stage, the input and the battle windows: the tag (mercenary) of the
/// battle, the raid score, and where the character whose turn it is stands in its action. A
/// player's character waits for input in two steps, MoveAction (choosing where to go or what to
/// do) and TargetOn (a target recognised, waiting for the confirming touch); from the confirming
/// touch until its move, attack or skill has played out, and during a monster's whole action,
/// a character is acting.
/// </summary>
public class BattleManager
{
    public static BattleManager instance = new BattleManager();

    public delegate void OnClearReconizeTargetHandler(Character target);

    /// <summary>
    /// Raised when a recognised target is let go (TargetOn back to MoveAction), with that target,
    /// so the input and the tile marks return to MoveAction.
    /// </summary>
    public event OnClearReconizeTargetHandler OnClearReconizeTargetEvent;

    public TagManager tagManager = new TagManager();
    public RaidScoreManager raidScoreManager = new RaidScoreManager();

    /// <summary>
    /// The character carrying out a move, attack or skill; null while the character whose turn
    /// it is waits for input.
    /// </summary>
    public Character actionCharacter;

    /// <summary>
    /// The target recognised in the TargetOn step; null in MoveAction.
    /// </summary>
    public Character reconizeTarget;

    /// <summary>
    /// Whether a character is acting, rather than waiting in MoveAction or TargetOn: while it is,
    /// touches on portraits open nothing.
    /// </summary>
    public bool IsCharacaterAction()
    {
        return actionCharacter != null;
    }

    /// <summary>
    /// Lets the recognised target go, back to MoveAction (a popup was opened in TargetOn). Nothing
    /// happens when no target is recognised.
    /// </summary>
    public void ClearReconizeTarget()
    {
        if (reconizeTarget == null)
            return;

        Character target = reconizeTarget;
        reconizeTarget = null;

        OnClearReconizeTargetHandler handler = OnClearReconizeTargetEvent;
        if (handler != null)
            handler(target);
    }

}

/// <summary>
/// The current member of the user's camp waiting for the player's command. The turn crystal over it
/// plays while it waits. The command (handled by the battle) ends it with Finish.
/// </summary>
public class HandleInputState : CharacterState
{
    public override void Enter()
    {
        base.Enter();
        if (owner != null && owner.assets.hud != null)
            owner.assets.hud.AniCrystal();
    }

    public override void Exit()
    {
        base.Exit();
        if (owner != null && owner.assets.hud != null)
            owner.assets.hud.AniEndCrystal();
    }
}

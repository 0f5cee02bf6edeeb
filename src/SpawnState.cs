/// <summary>
/// The spawn effect of a stage object that has just appeared: the effect plays on it for Duration
/// seconds with its HUD hidden, then the state ends (Character.OnExitState shows the HUD again).
/// </summary>
public class SpawnState : CharacterState
{
    public const float Duration = 1.0f;
    public const string SpawnVFXName = "SpawnVFX";

    public override void Enter()
    {
        base.Enter();
        if (owner == null)
            return;
        owner.assets.AttachVFX(SpawnVFXName);
        if (owner.assets.hud != null)
            owner.assets.hud.HideHud();
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        if (elapsedTime >= Duration)
            Finish();
    }

    public override void Exit()
    {
        base.Exit();
        if (owner != null)
            owner.assets.DetachVFX(SpawnVFXName);
    }
}

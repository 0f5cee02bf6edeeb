/// <summary>
/// The battle stats of a stage object (Character.stats): level and experience, HP and MP, the
/// values it started the stage with (start*, which the dungeon's phases multiply) and the history
/// of its HP. ChangeHP is the way the battle changes HP: it keeps the value in range, writes the HP
/// history, raises OnUpdateStat and lets the object score and die.
/// </summary>
public class CharacterStats
{
    public delegate void OnUpdateStatHandler(Character owner);

    /// <summary>
    /// Raised after HP changed through ChangeHP.
    /// </summary>
    public event OnUpdateStatHandler OnUpdateStat;

    public Character owner;

    public int level = 1;
    public int exp;
    public int maxHp;
    public int hp;
    public int maxMp;
    public int mp;
    /// <summary>
    /// Set once the object has used its awakening skill in this stage.
    /// </summary>
    public bool awakeningSkillUsed;

    public int maxStartHP;
    public int maxStartMP;
    public int startAP;
    public float startDR;
    public float startDGR;
    public float startHR;
    public float startCR;
    public float startMastery;
    public int startMovingRange;
    public float startCAR;
    public float startCADR;

    public StatChangeSet hpChangeSet = new StatChangeSet();

    public CharacterStats(Character owner)
    {
        this.owner = owner;
    }

    /// <summary>
    /// Only an object that has HP (maxHp above 0) can be dead; one without (an item) never is.
    /// </summary>
    public bool IsDead()
    {
        return maxHp > 0 && hp <= 0;
    }

    /// <summary>
    /// The stage starts: the start values are taken from the current maxima where none were given,
    /// and the HP history starts from the current HP.
    /// </summary>
    public void StartGame()
    {
        if (maxStartHP <= 0)
            maxStartHP = maxHp;
        if (maxStartMP <= 0)
            maxStartMP = maxMp;
        hpChangeSet.Init(hp);
    }

    /// <summary>
    /// Adds amount (negative for damage) to HP, kept between 0 and maxHp, and writes the new HP
    /// into the history with its cause. HP lost counts as damage for the raid scores, and HP that
    /// reaches 0 kills the object. A dead object's HP no longer changes. Returns the HP actually
    /// gained (negative when lost).
    /// </summary>
    public int ChangeHP(int amount, StatChangeSet.Change.Cause cause)
    {
        if (IsDead() || amount == 0)
            return 0;

        int before = hp;
        hp = Clamp(hp + amount, 0, maxHp);
        int changed = hp - before;
        if (changed == 0)
            return 0;

        hpChangeSet.AddChange(hp, cause);

        if (OnUpdateStat != null)
            OnUpdateStat(owner);

        if (owner != null)
        {
            if (changed < 0)
                owner.OnDamaged(-changed);
            if (IsDead())
                owner.Die();
        }
        return changed;
    }

    private static int Clamp(int value, int min, int max)
    {
        if (max < min)
            max = min;
        return value < min ? min : (value > max ? max : value);
    }
}

/// <summary>
/// The result of the last growth action of each kind (hero experience, rebirth, potential reroll;
/// equipment enchant, option change, smelt, transcend, disassembly; rune enchant). A reply handler
/// fills the kind's result in place and its result screen reads it.
/// </summary>
public class ItemTransfromResultContainer
{
    public static ItemTransfromResultContainer instance = new ItemTransfromResultContainer();

    public CreatureEXPResult creatureEXPResult = new CreatureEXPResult();
    public CreatureRebirthResult creatureRebirthResult = new CreatureRebirthResult();
    public CreatureUpgradeResult creatureUpgradeResult = new CreatureUpgradeResult();

    public EquipmentGradeUPResult equipmentGradeUPResult = new EquipmentGradeUPResult();
    public EquipmentOptionChangeResult equipmentOptionChangeResult = new EquipmentOptionChangeResult();
    public EquipmentSmeltResult equipmentSmeltResult = new EquipmentSmeltResult();
    public EquipmentTranscendResult equipmentTranscendResult = new EquipmentTranscendResult();
    public EquipmentDisAssemblyResult equipmentDisAssemblyResult = new EquipmentDisAssemblyResult();

    public RuneGradeUPResult RuneGradeUPResult = new RuneGradeUPResult();
}

/// <summary>
/// Alchemy set equipment count of one grade (GET_MY_INFO alchemy, EQUIPMENT_DISASSEMBLE
/// alchemy.set_equipments_count): how many set pieces were made and the most that can be.
/// </summary>
public class AlchemySetEquipmentsCount
{
    public int grade;
    public int current_count;
    public int max_count;
}

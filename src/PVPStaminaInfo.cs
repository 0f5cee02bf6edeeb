/// <summary>
/// The player's PVP stamina: current and maximum values.
/// </summary>
public class PVPStaminaInfo
{
    public class Data
    {
        public int curValue;
        public int maxValue;
    }

    public Data data = new Data();

    public int curValue { get { return data.curValue; } }
    public int maxValue { get { return data.maxValue; } }

    public void SetData(Data newData)
    {
        if (newData == null)
            return;

        data.curValue = newData.curValue;
        data.maxValue = newData.maxValue;
    }

    /// <summary>
    /// An instant charge fills stamina up to the maximum.
    /// </summary>
    public void ChargeToMax()
    {
        data.curValue = data.maxValue;
    }
}

using System;
using System.Globalization;

/// <summary>
/// Conversions between the codes the server and the tables use and the ids the game uses. A code
/// is the id written in hex ("101010" is the id 1052688); some tables keep the "hex form", an int
/// whose decimal digits are the hex digits of the id (101010 for the id 1052688).
/// </summary>
public static class DataFunc
{
    /// <summary>
    /// The id of a hex code ("30001" gives 196609). The 32 bits are read unsigned and kept as they
    /// are, so "FFFFFFFF" gives -1. A missing, empty or unreadable code, and "-1", give -1
    /// (Global.INVALID_VALUE).
    /// </summary>
    public static int ConvertHexU32(string hexCode)
    {
        if (string.IsNullOrEmpty(hexCode))
            return Global.INVALID_VALUE;

        string text = hexCode.Trim();
        if (text == "-1")
            return Global.INVALID_VALUE;
        if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            text = text.Substring(2);

        uint value;
        if (!uint.TryParse(text, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value))
            return Global.INVALID_VALUE;
        return unchecked((int)value);
    }

    /// <summary>
    /// ConvertHexU32 for 64-bit codes (daily codes, instance ids).
    /// </summary>
    public static long ConvertHexU64(string hexCode)
    {
        if (string.IsNullOrEmpty(hexCode))
            return Global.INVALID_VALUE;

        string text = hexCode.Trim();
        if (text == "-1")
            return Global.INVALID_VALUE;
        if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            text = text.Substring(2);

        ulong value;
        if (!ulong.TryParse(text, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value))
            return Global.INVALID_VALUE;
        return unchecked((long)value);
    }

    /// <summary>
    /// A decimal text as a number ("250" gives 250). Missing, empty or unreadable text gives 0.
    /// </summary>
    public static int ConvertU32(string decimalText)
    {
        if (string.IsNullOrEmpty(decimalText))
            return 0;

        string text = decimalText.Trim();
        uint value;
        if (uint.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out value))
            return unchecked((int)value);

        int signedValue;
        if (int.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out signedValue))
            return signedValue;
        return 0;
    }

    /// <summary>
    /// The id of a hex form: the decimal digits are read as hex digits (101010 gives 1052688).
    /// Invalid (negative) values stay as they are.
    /// </summary>
    public static int ConverHexToDec(int hexForm)
    {
        if (hexForm < 0)
            return hexForm;
        return ConvertHexU32(hexForm.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// The hex form of an id: its hex digits read as a decimal number (1052688 gives 101010).
    /// Invalid (negative) values stay as they are. An id whose hex digits include A-F has no hex
    /// form: that throws a FormatException, as ShopRecommendGUI expects.
    /// </summary>
    public static int ConvertDecToHex(int id)
    {
        if (id < 0)
            return id;
        return int.Parse(id.ToString("X", CultureInfo.InvariantCulture), NumberStyles.None, CultureInfo.InvariantCulture);
    }
}

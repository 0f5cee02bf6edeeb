using System;
using System.Collections.Generic;
using System.Reflection;
using LitJson;
using UnityEngine;

/// <summary>
/// What the game table managers share: reading a table from Resources/Tables/&lt;name&gt;.json (a
/// JSON array of rows whose keys are the row type's field names) and finding a row by the value
/// of one of its columns. A row's columns are its public instance fields in the order they are
/// declared, so column 0 is the first field.
/// </summary>
public static class GameTable
{
    private static readonly Dictionary<Type, FieldInfo[]> _columns = new Dictionary<Type, FieldInfo[]>();

    /// <summary>
    /// The rows of Resources/Tables/&lt;name&gt;.json; a table with no file is logged and empty.
    /// </summary>
    public static T[] Load<T>(string name)
    {
        TextAsset asset = Resources.Load<TextAsset>("Tables/" + name);
        if (asset == null)
        {
            Debug.LogError("Game table not found: Tables/" + name);
            return new T[0];
        }

        List<T> rows = JsonMapper.ToObject<List<T>>(asset.text);
        return rows != null ? rows.ToArray() : new T[0];
    }

    /// <summary>
    /// The value of a row's column, boxed; null past the last column.
    /// </summary>
    public static object GetColumnValue(object row, int index)
    {
        FieldInfo[] columns = GetColumns(row.GetType());
        if (index < 0 || index >= columns.Length)
            return null;
        return columns[index].GetValue(row);
    }

    /// <summary>
    /// The first row whose column at index holds value (numbers compare by value whatever their
    /// type); null when none does.
    /// </summary>
    public static T FindWithValue<T>(T[] rows, int index, object value) where T : class
    {
        return Array.Find(rows, row => IsSameValue(GetColumnValue(row, index), value));
    }

    /// <summary>
    /// Whether a column value equals the value looked for: numbers by value (a byte column
    /// matches an int), anything else by Equals.
    /// </summary>
    public static bool IsSameValue(object column, object value)
    {
        if (column == null || value == null)
            return column == null && value == null;

        if (IsNumber(column) && IsNumber(value))
            return Convert.ToDecimal(column) == Convert.ToDecimal(value);

        return column.Equals(value);
    }

    private static bool IsNumber(object value)
    {
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Byte:
            case TypeCode.SByte:
            case TypeCode.Int16:
            case TypeCode.UInt16:
            case TypeCode.Int32:
            case TypeCode.UInt32:
            case TypeCode.Int64:
            case TypeCode.UInt64:
            case TypeCode.Single:
            case TypeCode.Double:
            case TypeCode.Decimal:
                return true;
            default:
                return false;
        }
    }

    private static FieldInfo[] GetColumns(Type type)
    {
        FieldInfo[] columns;
        lock (_columns)
        {
            if (_columns.TryGetValue(type, out columns) == false)
            {
                columns = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
                // Declaration order, which reflection does not promise by itself.
                Array.Sort(columns, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
                _columns.Add(type, columns);
            }
        }
        return columns;
    }
}

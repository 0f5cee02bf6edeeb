/*
 * Plain tab descriptor holding an index, a name, a width that defaults to 300, and two flags.
 */
using UnityEngine;

public class BaseTabData
{
    public int index;
    public string name;
    public int width = 300;

    public bool[] tags = new bool[2];
}

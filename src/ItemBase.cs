using System;
using System.Collections.Generic;

/// <summary>
/// The item table read from Resources Json/ItemBase.
/// </summary>
[Serializable]
public class ItemBase
{
    public List<Item> itemList;
}

[Serializable]
public class Item
{
    public int id;
    public string name;
    public string describe;
    public string resname;
}

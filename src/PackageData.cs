/*
 * Data types for purchasable gift packages: a ScriptableObject asset holds a list of Package
 * entries, each with per-carrier prices, a currency, a billing code and a list of item grants.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class GiftItemContent
{
    public int ItemID;
    public PackItemType itemType;
    public int ItemCount;
}

[Serializable]
public class PackageData : ScriptableObject
{
    public List<Package> Data;
}

[Serializable]
public class Package
{
    public PackageType Packtype;
    public int PackageID;
	public string name;
    public float CMPrice;
    public float CUPrice;
    public float CTPrice;
    public Currency currency;
    public List<GiftItemContent> ItemContent;
    public string Describe;//物品描述
    public bool IsRepeat;
    public string tag;
	public string Icon;
    public int PayCode;
}

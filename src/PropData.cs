/*
 * A ScriptableObject asset listing prop definitions, each an ID, a name and a description.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class PropData : ScriptableObject
{
    public List<Prop> Data;
}

[Serializable]
public class Prop
{
    public int PropID;
    public string PropName;
    public string Describe;//物品描述
}

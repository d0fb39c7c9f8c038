/*
 * Asset that holds a list of sprites, set in the inspector.
 */
using UnityEngine;
using System.Collections.Generic;

public class AtlasData : ScriptableObject
{
    public List<Sprite> atlasList;
}

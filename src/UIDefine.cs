/*
 * Declares UIDefine, a class with no members, alongside Unity engine and UI imports.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDefine
{
   
}

/*
 * Attaches a Lua table and a widget name to a GameObject as settable properties.
 */
using LuaInterface;
using UnityEngine;

public class Self : MonoBehaviour
{
    public LuaTable self { get; set; }
    public string widgetName { get; set; }
}

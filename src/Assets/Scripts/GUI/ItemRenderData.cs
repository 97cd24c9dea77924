/*
 * Per-item display data, including a callback that returns tooltip text.
 */
using UnityEngine;

public delegate string DynamicTooltip();
public struct ItemRenderData
{
    public Sprite Sprite;
    public int RenderOrder;
    public string Number;
    public DynamicTooltip DynamicTooltip;
}

/*
 * Serializable save snapshot holding a tutorial flag and the items as primitive records.
 */
using System;

[Serializable]
public struct SaveData
{
    public bool tutorialDone;
    public PrimitiveItem[] Items;
}

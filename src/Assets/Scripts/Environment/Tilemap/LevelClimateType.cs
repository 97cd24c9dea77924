/*
 * Combinable climate flags; Undefined occupies its own bit rather than zero.
 */
using System;

[Flags]
public enum LevelClimateType
{
    Undefined = 0x0001,
    Meadows = 0x0002,
    Desert = 0x0004,
    Mountains = 0x0008,
    Icelands = 0x0010,
    Islans = 0x0020,
}

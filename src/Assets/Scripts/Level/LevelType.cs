/*
 * Combinable level-kind flags; Undefined occupies its own bit, not zero.
 */
using System;

[Flags]
public enum LevelType
{
   Undefined = 0x0001,
   Connector = 0x0002,
   Home = 0x0004,
   Puzzle = 0x0008,
   Parkour = 0x0010,
   Fight = 0x0020,
   Camp = 0x0040,   
}

/*
 * Land features as bit flags that combine; All sets all four flags.
 */
using System;

namespace Elements
{
  [Flags]
  public enum LandType
  {
    None = 0x0,
    River = 0x1,
    Woods = 0x2,
    Stonefield = 0x4,
    OreDeposits = 0x8,
    All = 0xF
  }
}

/*
 * Bit flags over uint. None is zero, and bit 0x1 selects all users.
 */
using System;

namespace Utility.Enums
{
    [Flags]
    public enum SetEapUserDataMode : uint
    {
        None = 0x00000000,
        WlanSetEaphostDataAllUsers = 0x00000001,
    }
}

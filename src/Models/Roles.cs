/*
 * Values are powers of two under [Flags], so one value can hold several, e.g. Admin | Internal =
 * 5.
 */
using System;

namespace briberia.Models
{
    [Flags]
    public enum Roles
    {
        Admin = 1,
        Location = 2,
        Internal = 4,
        External = 8
    }
}

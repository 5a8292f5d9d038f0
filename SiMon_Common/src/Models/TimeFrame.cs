/*
 * Immutable From/To pair compared by value; From is not required to precede To.
 */
using System;

namespace SiMon_Common.Models
{
    public readonly record struct TimeFrame(DateTime From, DateTime To);
}

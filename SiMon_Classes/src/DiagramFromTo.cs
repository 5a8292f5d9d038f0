/*
 * Marks which end of a diagram range, From or To, is meant.
 */
namespace SiMon_Classes;

public enum DiagramFromTo
{
    From,
    To
}

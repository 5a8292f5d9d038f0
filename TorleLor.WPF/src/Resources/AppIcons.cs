/*
 * Maps application areas to ForkAwesome icon kinds in one place; TileTypeToIconKindConverter reads
 * Models, Definitions and DataSources from here.
 */
using MahApps.Metro.IconPacks;

namespace TorleLor.WPF.Resources;

public static class AppIcons
{
    public static PackIconForkAwesomeKind Models => PackIconForkAwesomeKind.HomeSolid;

    public static PackIconForkAwesomeKind Definitions => PackIconForkAwesomeKind.FileCodeSolid;

    public static PackIconForkAwesomeKind DataSources => PackIconForkAwesomeKind.PlugSolid;

    public static PackIconForkAwesomeKind Images => PackIconForkAwesomeKind.ImageSolid;
}

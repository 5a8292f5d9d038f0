/*
 * Immutable tile data: header, description and tile type.
 */
namespace TorleLor.Client.Library.Models
{
    public record LandingPageTileEntry(string Header, string Description, LandingPageTileType TileType);
}

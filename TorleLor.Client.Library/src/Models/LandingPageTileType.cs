using System.ComponentModel.DataAnnotations;

namespace TorleLor.Client.Library.Models;

// Define the tile type enumeration
public enum LandingPageTileType
{
    /// <summary>
    /// Each value stands for one kind of landing page tile.
    /// </summary>
    Model,
    Definition,
    Configuration,
    DataSource
}

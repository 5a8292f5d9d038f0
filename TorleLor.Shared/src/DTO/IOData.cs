/*
 * Describes one input or output by identifier, settings and metadata, with optional screen
 * position and pointer geometry.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace TorleLor.Shared.DTO;

/// <summary>
/// PositionData defaults to null, so callers may leave it out.
/// </summary>
public record IOData(string Identifier, IOSettings Settings, Dictionary<string, string> MetaData,
    IOPositionData PositionData = null);

public record IOPositionData(int XCoordinate, int YCoordinate, double PointerAngle, double PointerLength);

public class IOSettings
{
    public bool IsConfigurationProperty { get; set; }

    public IOSettings()
    {
        
    }
    
    
}

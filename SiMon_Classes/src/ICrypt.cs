namespace SiMon_Classes.Interfaces;

/// <summary>
/// The encryption implementation used by a crypto service.
/// </summary>
public interface ICrypt
{
}

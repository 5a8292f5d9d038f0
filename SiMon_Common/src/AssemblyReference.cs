/*
 * Declares an empty record with no state or behaviour; only its type identity within this assembly
 * is available.
 */
namespace SiMon_Common;

public record AssemblyReference
{

}

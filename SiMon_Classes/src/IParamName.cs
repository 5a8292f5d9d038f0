/*
 * Reads and writes string parameter values addressed by an integer ID.
 */
namespace SiMon_Classes;

public interface IParamName
{
    string GetParamValue(int paramID);
    void SetParamValue(int paramID, string paramValue);
}

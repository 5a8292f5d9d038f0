/*
 * Pushes a value to a clsDataKonfig, addressed either by the object or by a dkSName string.
 */
using SiMon_Classes;

namespace SiMon_Common.Interfaces.Services;

public interface IDataKonfigPushService
{
	void PushDataKonfigValue(clsDataKonfig dataKonfig, object value);
	void PushDataKonfigValue(string dkSName, object value);
}

/*
 * Encrypts and decrypts byte data as strings and exposes its ICrypt implementation.
 */
using SiMon_Classes.Interfaces;

namespace SiMon_Common.Interfaces.Services;

public interface ICryptoService
{
	ICrypt GetImplementation();
	string Decrypt(byte[] data);
	string Encrypt(byte[] data);
}

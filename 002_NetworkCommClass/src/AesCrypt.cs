/*
 * Empty class whose only member is a constructor that does nothing.
 */
using System.Security.Cryptography;

public class AesCrypt
{
	public AesCrypt()
	{
	}
}

/// <summary>
/// Maps an int with a key pair derived from a password: k1 is the password mod 1019, and k2 is the
/// password mod 13 with 0 replaced by 3. Encoding gives k1 - k2*value, and decoding gives (k1 -
/// value)/k2. String passwords go through GetHashCode first. Example: password 20 gives k1 20 and
/// k2 7, so value 5 becomes -15, and (20+15)/7 returns 5.
/// </summary>
public static class TelralixEncrypter 
{
	
	public delegate T EncryptionDelegate<T>(T value, int password);
	
	public static int Encrypt(int value, string password)
	{
		return Encrypt(value, password.GetHashCode());
	}
	
	public static int Decrypt(int value, string password)
	{
		return Decrypt(value, password.GetHashCode());
	}
	
	public static void GetEncryptParametersFromPassword(int password, out int k1, out int k2)
	{
		k1 = password % 1019;
		k2 = password % 13;
		if(k2 == 0)
		{
			k2 = 3;
		}
	}
	
	public static int Decrypt(int value, int password)
	{
		int k1 = 0, k2 = 0;
		GetEncryptParametersFromPassword(password, out k1, out k2);
		
		return Decrypt(value, k1, k2);
	}
	
	public static int Encrypt(int value, int password)
	{
		int k1 = 0, k2 = 0;
		GetEncryptParametersFromPassword(password, out k1, out k2);
		
		return Encrypt(value, k1, k2);
	}
	
	public static int Encrypt(int value, int k1, int k2)
	{
		return k1 - k2 * value;
	}
	
	public static int Decrypt(int value, int k1, int k2)
	{
		return (k1 - value) / k2;
	}
}

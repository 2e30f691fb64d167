/*
 * Provides the client's transport cryptography on BouncyCastle. It makes a random 16-byte AES
 * session key with no zero bytes and wraps that key with the server's RSA public key. It encrypts
 * outbound bytes with AES in ECB mode with PKCS5 padding, returning Base64, and decrypts inbound
 * Base64 back to bytes. It signs a message by AES-encrypting a timestamp joined with the Base64
 * SHA-256 of the message. Every method catches exceptions, logs two warnings and returns an empty
 * string or an empty array, so callers must treat an empty result as failure.
 */
using System;
using CoreLib.Serialization;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using System.Text;


namespace zenmetor.Telbeto
{
    public static class Encryption
    {
		//FIPS 140-2-certified RSA algorithm (FIPS 186-2)
        //FIPS 140-2-certified AES algorithm (FIPS 197)
        //FIPS 140-2-certified SHA-256 algorithm (FIPS 180-2)
		
        public static byte[] GenerateSessionKey()
		{
			// Generate 128 bit AES session key for encrypting handshake message to server
			byte[] key = new byte[0];
			
			try
			{
				SecureRandom random = new SecureRandom();
				CipherKeyGenerator keyGen = GeneratorUtilities.GetKeyGenerator("AES");
				
				keyGen.Init(new KeyGenerationParameters(random, 128));
				
				// ensure no 0 bytes are in generated key, as these confuse C++ server
				do
				{
					key = keyGen.GenerateKey();
					
					// Any zero byte is replaced with random.Next(1, 255), which yields 1 through
					// 254, so the returned key holds no zero bytes.
					for (int i = 0; i < key.Length; i++)
					{
						if (key[i] == 0)
						{
							int keyReplacement = random.Next(1, 255);
							key[i] = (byte)keyReplacement;
						}
					}
				}
				while (key.Length != 16);
				
				return key;
			}
			catch (Exception ex)
			{
				GluonClient.Instance.LogMessage("[Encryption] Exception trying to generate session key", LogLevel.LOG_LEVEL_WARN, 0);
				GluonClient.Instance.LogMessage(ex.Message, LogLevel.LOG_LEVEL_WARN, 0);
				
				return new byte[0];
			}
		}

		public static string EncryptRSA(string publicKey, byte[] sessionKey)
		{
			// Encrypt session key with RSA public key
            try
            {
                // The key is expected as Base64 of an encoded public key. If the decoded key is
                // not RSA, the cast below throws and the method returns an empty string.
                byte[] publicKeyByteArray = Convert.FromBase64String(publicKey);
                AsymmetricKeyParameter bouncyPublicKey = PublicKeyFactory.CreateKey(publicKeyByteArray);
                RsaKeyParameters rsaPublicKey = (RsaKeyParameters)bouncyPublicKey;
				IBufferedCipher cipher = CipherUtilities.GetCipher("RSA");
				
				cipher.Init(true, rsaPublicKey);
				
				byte[] encryptedSessionKey = cipher.DoFinal(sessionKey);
				
				return Convert.ToBase64String(encryptedSessionKey);
			}
			catch (Exception ex)
			{
				GluonClient.Instance.LogMessage("[Encryption] Exception trying to encrypt session key with server public key", LogLevel.LOG_LEVEL_WARN, 0);
				GluonClient.Instance.LogMessage(ex.Message, LogLevel.LOG_LEVEL_WARN, 0);
				
				return string.Empty;
			}
		}
		
		public static string DecryptRSA()
		{
            return string.Empty;
		}
		
		public static string EncryptAES(byte[] input, byte[] sessionKey)
		{
			// Encrypt outbound message with session key
            try
            {
                // we now only encrypt bytes and not strings
                KeyParameter bouncyPublicKey = ParameterUtilities.CreateKeyParameter("AES", sessionKey);
                IBufferedCipher cipher = CipherUtilities.GetCipher("AES/ECB/PKCS5Padding");

                cipher.Init(true, bouncyPublicKey);

                // GetOutputSize includes room for padding, so a 20-byte input gets a 32-byte
                // buffer. A 16-byte input also gets 32 bytes, because PKCS padding always adds at
                // least one byte.
                byte[] cipherText = new byte[cipher.GetOutputSize(input.Length)];
                int outputLength = cipher.ProcessBytes(input, 0, input.Length, cipherText, 0);

                // The byte count DoFinal returns is not used. The whole buffer is Base64-encoded,
                // which relies on GetOutputSize having given the exact padded length.
                cipher.DoFinal(cipherText, outputLength);

                return Convert.ToBase64String(cipherText);
            }
            catch (Exception ex)
            {
                GluonClient.Instance.LogMessage("[Encryption] Exception trying to encrypt outbound message with AES", LogLevel.LOG_LEVEL_WARN, 0);
                GluonClient.Instance.LogMessage(ex.Message, LogLevel.LOG_LEVEL_WARN, 0);
               
                return string.Empty;
            }
		}
		
		public static byte[] DecryptAES(string inputString, byte[] sessionKey, bool compressed)
		{
			// Decrypt inbound message with session key
			try
			{
                byte[] inputBytes = Convert.FromBase64String(inputString);
				KeyParameter bouncyPublicKey = ParameterUtilities.CreateKeyParameter("AES", sessionKey);
				IBufferedCipher cipher = CipherUtilities.GetCipher("AES/ECB/PKCS5Padding");
				
				cipher.Init(false, bouncyPublicKey);
				
				// When decrypting, GetOutputSize gives an upper bound rather than the exact
				// length: 32 ciphertext bytes give a 32-byte buffer even if the plaintext was 20
				// bytes.
				byte[] plainText = new byte[cipher.GetOutputSize(inputBytes.Length)];
				int outputLength = cipher.ProcessBytes(inputBytes, 0, inputBytes.Length, plainText, 0);
				
				// After padding is removed, outputLength holds the true plaintext length, 20 in
				// the example above.
				outputLength += cipher.DoFinal(plainText, outputLength);
                
                byte[] resized;

                // Only compressed payloads are trimmed to the true length. Otherwise the full
                // buffer is returned, including any unused trailing zero bytes (12 in the
                // example).
                if (compressed)
                {
                    resized = new byte[outputLength];
                    Buffer.BlockCopy(plainText, 0, resized, 0, outputLength);
                }
                else
                {
                    resized = plainText;
                }
                
				return resized;
			}
			catch (Exception ex)
			{
				GluonClient.Instance.LogMessage("[Encryption] Exception trying to decrypt inbound message with AES", LogLevel.LOG_LEVEL_WARN, 0);
				GluonClient.Instance.LogMessage(ex.Message, LogLevel.LOG_LEVEL_WARN, 0);
				
				return new byte[0];
			}
		}
		
		public static string GenerateSignature(byte[] input, byte[] sessionKey)
		{
			// Generate signature/checksum as SHA256 hash of outbound message and timestamp - concatenated and base64 encoded
			
			// Note that datetime source may be artificial - exact match of server clock not required
			// Client does not necessarily have good time source either, as is not tied to actual server
            try
            {
                DateTime utcTime = (DateTime) Gluon.Instance.GetUtcTime();
                // The timestamp comes from Gluon's clock as a Unix timestamp. As the comment above
                // says, it does not have to match the server clock exactly.
                long utcTimestamp = Bson.ConvertDateTimeToUnixTimestamp(utcTime);

                IDigest digest = new Sha256Digest();
                byte[] hash = new byte[digest.GetDigestSize()];

                digest.BlockUpdate(input, 0, input.Length);
                digest.DoFinal(hash, 0);

                string hashString = Convert.ToBase64String(hash);
                // With timestamp 12345 this is "12345#" followed by the 44-character Base64 of the
                // 32-byte hash: 50 UTF-8 bytes in all.
                byte[] concatenated = System.Text.Encoding.UTF8.GetBytes(utcTimestamp + "#" + hashString);

                // The signature is the Base64 AES ciphertext of that string. The 50 bytes pad to
                // 64, and an encryption failure shows up as an empty string.
                string signature = EncryptAES(concatenated, sessionKey);

                return signature;
            }
            catch (Exception ex)
            {
                GluonClient.Instance.LogMessage("[Encryption] Exception trying to generate signature/checksum for message transmission", LogLevel.LOG_LEVEL_WARN, 0);
                GluonClient.Instance.LogMessage(ex.Message, LogLevel.LOG_LEVEL_WARN, 0);

                return string.Empty;
            }
		}
	}
}

/*
 * Saves an object as AES-encrypted XML under a fixed key and loads it back. The file holds the
 * cipher's random IV followed by the ciphertext. Both methods catch and log every exception, so a
 * failed load returns null.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Writes objects as AES encrypted XML. A file is the random 16 byte IV followed by the
/// encrypted XML.
/// </summary>
public class WbCryptoProvider
{
	private static readonly byte[] KEY = new byte[] {
		0x22, 0xC8, 0x02, 0x14, 0x80, 0x33, 0x45, 0x28, 0x49, 0x4D, 0xEB, 0x95, 0x74, 0xB9, 0xD6, 0xFD,
		0xDA, 0x77, 0xE8, 0x53, 0x65, 0x26, 0x25, 0x2E, 0xC7, 0xAE, 0xEB, 0x38, 0x35, 0x87, 0xAA, 0x0C };

	public static void safeEncryptAndSerialize<T>(string path, T obj)
	{
		try
		{
			using (Aes aes = Aes.Create())
			using (MemoryStream memoryStream = new MemoryStream())
			{
				aes.Key = KEY;
				memoryStream.Write(aes.IV, 0, aes.IV.Length);

				// Disposing the CryptoStream flushes the final padded block, so ToArray must come
				// after this block closes.
				using (CryptoStream cryptoStream = new CryptoStream(memoryStream, aes.CreateEncryptor(), CryptoStreamMode.Write))
				{
					new XmlSerializer(typeof(T)).Serialize(cryptoStream, obj);
				}

				File.WriteAllBytes(path, memoryStream.ToArray());
			}
		}
		catch (Exception e)
		{
			Debug.Log("Error while saving " + path + ": " + e.Message);
		}
	}

	/// <summary>
	/// Returns null when the file can't be read, decrypted or deserialized.
	/// </summary>
	public static T safeDecryptAndDeserialize<T>(string path) where T : class
	{
		try
		{
			byte[] data = File.ReadAllBytes(path);

			using (Aes aes = Aes.Create())
			{
				// The AES block is 128 bits, so the IV is 16 bytes. A shorter file makes
				// Array.Copy throw, which lands in the catch.
				byte[] iv = new byte[aes.BlockSize / 8];
				Array.Copy(data, iv, iv.Length);

				using (MemoryStream memoryStream = new MemoryStream(data, iv.Length, data.Length - iv.Length))
				using (CryptoStream cryptoStream = new CryptoStream(memoryStream, aes.CreateDecryptor(KEY, iv), CryptoStreamMode.Read))
				{
					return (T)new XmlSerializer(typeof(T)).Deserialize(cryptoStream);
				}
			}
		}
		catch (Exception e)
		{
			Debug.Log("Error while loading " + path + ": " + e.Message);
			return null;
		}
	}
}

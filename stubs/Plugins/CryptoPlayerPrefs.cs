// Stand-in of the CryptoPlayerPrefs plug-in: each value is kept AES-encrypted in PlayerPrefs under a hashed key.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class CryptoPlayerPrefs
{
    static readonly byte[] Key = SHA256.HashData(Encoding.UTF8.GetBytes("CryptoPlayerPrefs"));

    static string Hash(string key) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(key)));

    public static bool HasKey(string key) => PlayerPrefs.HasKey(Hash(key));

    public static string GetString(string key)
    {
        if (!HasKey(key)) return string.Empty;
        byte[] data = Convert.FromBase64String(PlayerPrefs.GetString(Hash(key)));
        using Aes aes = Aes.Create();
        aes.Key = Key;
        return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16)));
    }

    public static void SetString(string key, string value)
    {
        using Aes aes = Aes.Create();
        aes.Key = Key;
        byte[] iv = RandomNumberGenerator.GetBytes(16);
        PlayerPrefs.SetString(Hash(key), Convert.ToBase64String(iv.Concat(aes.EncryptCbc(Encoding.UTF8.GetBytes(value), iv)).ToArray()));
    }

    public static int GetInt(string key) => int.TryParse(GetString(key), out int v) ? v : 0;

    public static void SetInt(string key, int value) => SetString(key, value.ToString());
}

/*
 * Keeps per-player settings in PlayerPrefs: product prices, product unlock flags, a first-launch
 * marker and a tutorial switch. Unlock flags are not stored as booleans but as an MD5 hex digest
 * of a fixed prefix, the SKU, an allowed or not-allowed key and the device identifier.
 * GetProductAllowed recomputes the allowed digest and compares it with the stored one, so a value
 * saved on a different device does not match. SaveProduct has to run before GetProductAllowed can
 * return true.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class PlayerConfiguration : MonoBehaviour
{
    private static readonly string PasswordHash = "PASSWORD_HASH_PLACEHOLDER";
    private static readonly string AllowedKey = "ALLOWED_KEY_PLACEHOLDER";
    private static readonly string NotAllowedKey = "NOT_ALLOWED_KEY_PLACEHOLDER";

    /// <summary>
    /// Returns lowercase hex, two digits per digest byte; for example, byte 10 converts to "a" and
    /// is padded to "0a", so the 16 MD5 bytes give 32 characters.
    /// </summary>
    static string Md5(string strToEncrypt)
    {
        UTF8Encoding ue = new UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);

        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);

        // Convert the hash bytes to a string (base 16)
        string hashString = "";

        for (int i = 0; i < hashBytes.Length; i++)
        {
            hashString += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }

        return hashString.PadLeft(32, '0');
    }

    public static string Encrypt(string plainText)
    {
        return Md5(PasswordHash + "_" + plainText + "_" + SystemInfo.deviceUniqueIdentifier);
    }

    public static string GetProductPrice(string sku)
    {
        return PlayerPrefs.GetString(sku + "_PRICE", string.Empty);
    }

    public static bool GetProductAllowed(string sku)
    {
        string defaultVal = "0";
        string val = PlayerPrefs.GetString(sku + "_ALLOWED", defaultVal);
        // A missing key returns the default "0", which is rejected here without hashing.
        if (val != defaultVal)
        {
            return val.Equals(Encrypt(sku + "_" + AllowedKey));
        }
        else
        {
            return false;
        }
    }

    public static void SaveProduct(string sku, string price, bool allowed)
    {
        PlayerPrefs.SetString(sku + "_PRICE", price);
        string key = allowed ? AllowedKey : NotAllowedKey;
        PlayerPrefs.SetString(sku + "_ALLOWED", Encrypt(sku + "_" + key));
    }

    public static bool IsFirstTime()
    {
        var val = PlayerPrefs.GetString("IsFirstTime", string.Empty);
        if (val.Equals(string.Empty))
        {
            PlayerPrefs.SetString("IsFirstTime", "No");
            return true;
        }
        else
        {
            return false;
        }
    }

    public static void ToggleTutorialAllowed(bool dontShow)
    {
        PlayerPrefs.SetInt("TutorialDisabled", dontShow ? 1 : 0);
    }

    public static bool IsTutorialDisabled()
    {
        return PlayerPrefs.GetInt("TutorialDisabled", 0) == 1 ? true : false;
    }
}

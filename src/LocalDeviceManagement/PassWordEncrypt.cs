/*
 * Reversible password encoding: Encrypting turns text into DES ciphertext under a fixed built-in
 * key and IV and returns it as Base64, and Decrypting reverses both steps. The two methods must
 * keep the same key, IV and text encoding, or stored values stop decoding.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace LocalDeviceManagement
{
    /// <summary>
    /// 密码加密解密，向外部提供加密解密方便的接口。
    /// </summary>
    class PassWordEncrypt
    {
        /// <summary>
        /// 密码加密方法
        /// </summary>
        /// <param name="strSource">待加密的密码</param>
        /// <returns>加密后的密码</returns>
        public static string Encrypting(string strSource)
        {
            // Encoding.Default is the process code page, so characters it cannot represent do not
            // round-trip; a null source throws here.
            byte[] by = System.Text.Encoding.Default.GetBytes(strSource);
            byte[] k = new byte[8] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            byte[] iv = new byte[8] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            des.Key = k;
            des.IV = iv;
            ICryptoTransform ct = des.CreateEncryptor();
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
            cs.Write(by, 0, by.Length);
            // FlushFinalBlock writes the padded last block, without which ms would lack the final
            // bytes; a 5-byte password pads to one 8-byte block, which Base64 renders as 12
            // characters.
            cs.FlushFinalBlock();

            return Convert.ToBase64String(ms.ToArray());
        }
        /// <summary>
        /// 密码解密方法
        /// </summary>
        /// <param name="Source">待解密的密码</param>
        /// <returns>解密后的密码</returns>
        public static string Decrypting(string Source)
        {
            try
            {
                // Input that is not Base64, has bad padding or was made with another key throws
                // and is caught below.
                byte[] by = Convert.FromBase64String(Source);
                byte[] k = new byte[8] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                byte[] iv = new byte[8] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                des.Key = k;
                des.IV = iv;
                MemoryStream ms = new MemoryStream(by, 0, by.Length);
                ICryptoTransform ift = des.CreateDecryptor();
                CryptoStream cst = new CryptoStream(ms, ift, CryptoStreamMode.Read);
                System.IO.StreamReader sr = new System.IO.StreamReader(cst, System.Text.Encoding.Default);

                return sr.ReadToEnd();
            }
            catch (Exception)
            {
                // Any failure yields an empty string instead of an exception, so callers cannot
                // tell a bad value from an encrypted empty password.
                return "";
            }
        }
    }
}

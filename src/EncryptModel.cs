/*
 * Protects values sent to the server and values kept locally. RSAEncrypt turns a string into
 * URL-escaped Base64 RSA ciphertext with the public key held in FightGameData's init data, so that
 * data must be loaded before the first call. DoCrypt and UnCrypt are inverse byte transforms keyed
 * by a cycling password, and both change the buffer in place. InitPassFun builds a chain of
 * integer steps from a text rule, and GetEncryptInt and GetDecryptInt run the stored chain over
 * the shared sum field.
 */
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System;
using System.Text;

public class EncryptModel
{
    private static EncryptModel instance;
    /// <summary>
    /// Created lazily on first access, with no lock.
    /// </summary>
    public static EncryptModel Instance
    {
        get
        {
            if (instance == null)
                instance = new EncryptModel();
            return instance;
        }
    }

    /// <summary>
    /// Working value: GetEncryptInt and GetDecryptInt seed it, and the lambdas built by InitPassFun
    /// read and overwrite it.
    /// </summary>
    private int sum = 0; //最终的结果
    static byte[] keyData = null;
    public delegate void Compute();  //计算的委托
    private static Compute ao;
    public event Compute encryptEvents;  //保存需要执行事件加密事件的数据
    public event Compute decryptEvents;  //保存需要执行解密事件的数据

    public event Compute computeEvents;

    /// <summary>
    /// Written in the same "op|number,op|number" form that InitPassFun parses.
    /// </summary>
    public string aaa = "*|1,+|2,+|2,+|3,+|4";

    public static string RSAEncrypt(object obj)
    {
        string sourceStr = obj.ToString();
        // Encrypt(..., false) uses PKCS#1 v1.5 padding, which adds 11 bytes, so a 245-byte block
        // needs a key modulus of at least 256 bytes. For example, 500 UTF-8 bytes are encrypted as
        // blocks of 245, 245 and 10.
        int MAX_ENCRYPT_BLOCK = 245; 
        RSACryptoServiceProvider provider = new RSACryptoServiceProvider();
        provider.FromXmlString(FightGameData.Instance.mGameData.pubKey);

        byte[] bt1 = System.Text.Encoding.UTF8.GetBytes(sourceStr);
        int inputLen = bt1.Length;
        int offSet = 0,i = 0;
        byte[] cache1;
        MemoryStream outputStream = new MemoryStream();
        while (inputLen - offSet > 0)
        {
            byte[] cache = new byte[Math.Min(MAX_ENCRYPT_BLOCK, inputLen - offSet)];
            if (inputLen - offSet > MAX_ENCRYPT_BLOCK)
            {
                Array.Copy(bt1, offSet, cache, 0, MAX_ENCRYPT_BLOCK);
                cache1 = provider.Encrypt(cache, false);
            }
            else
            {
                Array.Copy(bt1, offSet, cache, 0, inputLen - offSet);
                cache1 = provider.Encrypt(cache, false);
            }
            // Each block's ciphertext is as long as the key modulus, so the joined output can be
            // split back at that length.
            outputStream.Write(cache1, 0, cache1.Length);
            i++;
            offSet = i * MAX_ENCRYPT_BLOCK;
        }
        string encryptStr = Convert.ToBase64String(outputStream.ToArray());
        // Escaping lets the Base64 characters '+', '/' and '=' pass through as a query value.
        return WWW.EscapeURL(encryptStr, Encoding.UTF8);
    }

    //加密
    public static byte[] DoCrypt(byte[] buf, string password = "YOUR_CRYPT_KEY")
    {
        // Each byte is XORed with the low 8 bits of the next password character and then rotated
        // right by that character's code mod 8. The password restarts after its last character.
        // Example with 'A' (65, shift 1): 0x0F ^ 0x41 = 0x4E, and rotating right gives 0x27. A
        // shift of 0 leaves the XOR result, because the byte cast cuts the shift by 8 to zero. The
        // returned array is buf itself.
        if (buf == null)
        {
            return null;
        }

        // An empty password throws IndexOutOfRangeException as soon as the buffer has a byte.
        int i = 0;
        for (int k = 0; k < buf.Length; k++)
        {
            if (i >= password.Length)
            {
                i = 0;
            }
            byte b = (byte)(buf[k] ^ password[i]);
            int vb = password[i] % 8;
            byte b11 = (byte)(b >> vb);

            byte b22 = (byte)(b << 8 - vb);
            buf[k] = (byte)(b11 | b22);
            ++i;
        }
        return buf;
    }

    //解密
    public static byte[] UnCrypt(byte[] buf, string password = "YOUR_CRYPT_KEY")
    {
        // Reverses DoCrypt's steps in the opposite order: it rotates left by the same shift and
        // then XORs, so 0x27 with 'A' gives 0x4E and then 0x0F. The password must match and must
        // start at the same byte offset.
        if (buf == null)
        {
            return null;
        }

        int i = 0;
        for (int k = 0; k < buf.Length; k++)
        {
            if (i >= password.Length)
            {
                i = 0;
            }

            int vb = password[i] % 8;

            byte b2 = (byte)(buf[k] << vb);

            byte b3 = (byte)(buf[k] >> 8 - vb);

            byte cc = (byte)(b2 | b3);

            buf[k] = (byte)(cc ^ password[i]);
            ++i;
        }

        return buf;
    }



    public void InitPassFun(string passStr, bool isEncryptType)
    {
        // An empty rule keeps whatever steps computeEvents already holds, adds a no-op, and hands
        // that same chain to both directions.
        if (String.IsNullOrEmpty(passStr))
        {
            computeEvents += () => { };
            encryptEvents = computeEvents;
            decryptEvents = computeEvents;
            return;
        }
        string[] passlist = passStr.Split(',');
        // Delegates are immutable, so clearing this field leaves any chain already stored in
        // encryptEvents or decryptEvents untouched. That is why one call per direction can reuse
        // this field.
        computeEvents = null;
        for (int i = 0; i < passlist.Length; i++)
        {
            // Each entry has the form "op|number". A missing '|' or a non-integer number throws,
            // and an unknown op is skipped. Steps run in list order, so "*|3,+|5" turns 2 into 6
            // and then into 11.
            string[] paramlist = passlist[i].Split('|');
            int num = int.Parse(paramlist[1]);
            switch (paramlist[0])
            {
                case "*":
                    // num is declared inside the loop, so each lambda keeps its own value. A "/|0"
                    // entry throws only when the chain runs.
                    computeEvents += () => { sum = sum * num; };
                    break;
                case "/":
                    computeEvents += () => { sum = sum / num; };
                    break;
                case "-":
                    computeEvents += () => { sum = sum - num; };
                    break;
                case "+":
                    computeEvents += () => { sum = sum + num; };
                    break;
            }
        }
        if (isEncryptType)
        {
            encryptEvents = computeEvents;
        }
        else
        {
            decryptEvents = computeEvents;
        }
    }

    //获得加密后的int
    public int GetEncryptInt(int originalInt)
    {
        sum = originalInt;
        // If no chain has been set, the input comes back unchanged.
        if (encryptEvents != null)
        {
            encryptEvents();
        }
        return sum;
    }

    public int GetDecryptInt(int inputInt)
    {
        sum = inputInt;
        if (decryptEvents != null)
        {
            decryptEvents();
        }
        return sum;
    }

    int Add(int a)
    {
        return a;
    }
    int Sub(int a, int b)
    {
        return a - b;
    }
    int Mul(int a, int b)
    {
        return a * b;
    }
    int Div(int a, int b)
    {
        return a / b;

    }
}

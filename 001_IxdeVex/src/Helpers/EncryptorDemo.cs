using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace IxdeVex
{
    public static class EncryptorDemo
    {
        public static void EncryptFile(string inputFile, string outputFile)
        {
            try
            {
                string key = "KEY_HERE";
                UnicodeEncoding UE = new UnicodeEncoding();
                byte[] bKey = UE.GetBytes(key);
                using FileStream fsOut = new FileStream(outputFile, FileMode.Create);
                RijndaelManaged RMCrypto = new RijndaelManaged();

                using CryptoStream cs = new CryptoStream(fsOut, RMCrypto.CreateEncryptor(bKey, bKey),
                   CryptoStreamMode.Write);
                using FileStream fsIn = new FileStream(inputFile, FileMode.Open);

                int data;
                while ((data = fsIn.ReadByte()) != -1)
                {
                    cs.WriteByte((byte)data);
                }

                fsIn.Close();
                cs.Close();
                fsOut.Close();
            }
            catch (Exception)
            {
                throw;
            }
        }
        public static bool DecryptFile(string inputFile, string outputFile)
        {
            try
            {
            string key = "KEY_HERE";
            UnicodeEncoding UE = new UnicodeEncoding();
            byte[] bKey = UE.GetBytes(key);

            using FileStream fsIn = new FileStream(inputFile, FileMode.Open);
            RijndaelManaged RMCrypto = new RijndaelManaged();

            using CryptoStream cs = new CryptoStream(fsIn, RMCrypto.CreateDecryptor(bKey, bKey),
               CryptoStreamMode.Read);

            using FileStream fsOut = new FileStream(outputFile, FileMode.Create);

            int data;
            while ((data = cs.ReadByte()) != -1)
            {
                fsOut.WriteByte((byte)data);
            }
            fsOut.Close();
            cs.Close();
            fsIn.Close();
            return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

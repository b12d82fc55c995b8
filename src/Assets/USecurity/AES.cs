using System;
using System.Security.Cryptography;
using System.Text;

namespace Assets.USecurity
{
    /// <summary>
    /// AES encryption of the save file: the key comes from the password, the random IV goes in front
    /// of the cipher text, and the whole is Base64.
    /// </summary>
    public static class AES
    {
        public static string Encrypt(string texto, string senha)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Chave(senha);
                aes.GenerateIV();
                byte[] dados = aes.EncryptCbc(Encoding.UTF8.GetBytes(texto), aes.IV);
                byte[] saida = new byte[aes.IV.Length + dados.Length];
                Buffer.BlockCopy(aes.IV, 0, saida, 0, aes.IV.Length);
                Buffer.BlockCopy(dados, 0, saida, aes.IV.Length, dados.Length);
                return Convert.ToBase64String(saida);
            }
        }

        public static string Decrypt(string texto, string senha)
        {
            byte[] entrada = Convert.FromBase64String(texto);
            using (Aes aes = Aes.Create())
            {
                aes.Key = Chave(senha);
                byte[] iv = new byte[16];
                Buffer.BlockCopy(entrada, 0, iv, 0, 16);
                return Encoding.UTF8.GetString(aes.DecryptCbc(new ReadOnlySpan<byte>(entrada, 16, entrada.Length - 16), iv));
            }
        }

        private static byte[] Chave(string senha)
        {
            return SHA256.HashData(Encoding.UTF8.GetBytes(senha));
        }
    }
}

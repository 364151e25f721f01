/*
 * Keeps the MD5 hash of a password, computed once from its UTF-8 bytes at construction; a static
 * field holds the running user's own instance.
 */
using System.Security.Cryptography;
using System.Text;

namespace slCommunicator
{
    public class ContactInformation
    {
        /// <summary>
        /// This user's own.
        /// </summary>
        public static ContactInformation MyContactInfo;

        public byte[] PasswordMd5Byte { get; private set; }

        public ContactInformation(string password)
        {
            using (MD5 md5 = MD5.Create())
                PasswordMd5Byte = md5.ComputeHash(Encoding.UTF8.GetBytes(password));
        }
    }
}

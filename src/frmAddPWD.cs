/*
 * Asks for a password, then locks or unlocks each given path and deletes the source. Locking zips
 * a file or folder into a sibling .pff and replaces its bytes with AES ciphertext keyed from the
 * password and a fresh salt; unlocking reverses this into the .pff's folder.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
namespace PowerDelete
{
    public class frmAddPWD : Form
    {
        public TextBox txtPassword = new TextBox { PasswordChar = '*', Dock = DockStyle.Top };
        public Button btnOK = new Button { Dock = DockStyle.Top };
        public Label lblMessage = new Label { Dock = DockStyle.Top };

        public frmAddPWD(string[] args, bool lockFiles)
        {
            Text = btnOK.Text = lockFiles ? "Lock" : "Unlock";
            AcceptButton = btnOK;
            // Docked to the top, last first.
            Controls.AddRange(new Control[] { lblMessage, btnOK, txtPassword });
            btnOK.Click += delegate
            {
                // An empty password stops before any path is touched, so nothing is locked or
                // deleted.
                if (txtPassword.Text == "")
                {
                    lblMessage.Text = "Enter a password.";
                    return;
                }
                try
                {
                    foreach (var path in args)
                    {
                        if (lockFiles)
                            Lock(path, txtPassword.Text);
                        else
                            new ZipArchive(new MemoryStream(Crypt(txtPassword.Text, File.ReadAllBytes(path), false))).ExtractToDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                        // Deletion follows a successful lock or unlock of the same path; if a
                        // later path throws, earlier ones stay processed.
                        if (Directory.Exists(path))
                            Directory.Delete(path, true);
                        else
                            File.Delete(path);
                    }
                    Close();
                }
                // A wrong key breaks the padding or the zip.
                catch (Exception ex) when (ex is CryptographicException || ex is InvalidDataException)
                {
                    lblMessage.Text = "Wrong password.";
                }
            };
        }

        static void Lock(string path, string password)
        {
            // Trimming trailing slashes turns a folder path like b/ into b.pff rather than b/.pff.
            var pff = path.TrimEnd('/', '\\') + ".pff";
            // Including the base directory stores the folder name in the zip, so extracting beside
            // the .pff recreates b/c.
            if (Directory.Exists(path))
                ZipFile.CreateFromDirectory(path, pff, CompressionLevel.Optimal, true);
            else
                using (var archive = ZipFile.Open(pff, ZipArchiveMode.Create))
                    archive.CreateEntryFromFile(path, Path.GetFileName(path));
            File.WriteAllBytes(pff, Crypt(password, File.ReadAllBytes(pff), true));
        }

        // 16 bytes of salt, then the encrypted zip.
        static byte[] Crypt(string password, byte[] data, bool encrypt)
        {
            // Encryption draws a random 16-byte salt; decryption reads it back from the first 16
            // bytes, and both use the same constructor defaults, so equal passwords derive equal
            // bytes.
            var derived = encrypt ? new Rfc2898DeriveBytes(password, 16) : new Rfc2898DeriveBytes(password, data.Take(16).ToArray());
            // The first 32 derived bytes become the AES-256 key and the next 16 the IV, in that
            // order on both sides.
            var aes = new AesManaged { Key = derived.GetBytes(32), IV = derived.GetBytes(16) };
            if (encrypt)
                return derived.Salt.Concat(aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length)).ToArray();
            return aes.CreateDecryptor().TransformFinalBlock(data, 16, data.Length - 16);
        }
    }
}

using System;
using System.IO;
using System.Windows.Forms;

namespace JalvaRio
{
    static class Program
    {
        /// <summary>
        /// The language file named by the first command-line argument, or null for the embedded
        /// resource of the current culture.
        /// </summary>
        public static Stream lang_resource = null;

        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length > 0)
                lang_resource = File.OpenRead(args[0]);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            var form = new Seeker3Form();
            // With no network adapter the form has shown its notice and closed itself already.
            if (!form.IsDisposed)
                Application.Run(form);
        }
    }
}

/*
 * Opens an FME workspace in the Workbench of the FME installation recorded inside it. The
 * workspace path comes from the first argument or, if there is none, from a file dialog. Up to the
 * first 25 lines are scanned for a quoted path to fme.exe, which becomes fmeworkbench.exe and is
 * launched with the workspace. Each failure shows a message box and returns.
 */
using System;
using System.IO;
using System.Diagnostics;

using System.Windows.Forms;


namespace FME_Version_Selector
{
    class Program
    {
        /// <summary>
        /// Windows Forms dialogs such as OpenFileDialog need a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            string path = "";
            if (args.Length < 1)
            {
                OpenFileDialog dg = new OpenFileDialog(); dg.Title = "Choose FME workspace to open";
                dg.Multiselect = false; dg.CheckPathExists = dg.CheckFileExists = true; dg.DefaultExt = "*.fmw";
                dg.Filter = "FME Workspace Files (*.fmw)|*.fmw|FME Mapping Files (*.fme)|*.fme|All Files (*.*)|*.*";
                DialogResult res = dg.ShowDialog();
                if (res != DialogResult.OK) return;
                path = dg.FileName;
            }
            else
                path = args[0];

            // A whitespace-only argument ends up here, because the dialog only accepts an existing
            // file.
            if (path.Trim() == "")
            {
                MessageBox.Show(String.Format("Syntax: \"{0}\" [fme_workspace.fmw]", Application.ExecutablePath));
                return;
            }

            if (!File.Exists(path))
            {
                MessageBox.Show("Workspace file not found: " + path);
                return;
            }

            string fmepath = "";
            StreamReader sr = new StreamReader(path);
            for (int i = 0; i < 25; i++)
            {
                string line = sr.ReadLine();
                if (line == null)
                    break;
                if (line.Contains("fme.exe"))
                {
                    // Element 1 is the text between the first two quotes, so a line holding
                    // "C:\FME\fme.exe" yields C:\FME\fme.exe, and a line without quotes is
                    // skipped.
                    string[] tempstr = line.Split('"');
                    if (tempstr.Length < 2)
                        continue;
                    fmepath = tempstr[1];
                    break;
                }
            }
            sr.Close();
            if (fmepath == "")
            {
                MessageBox.Show("FME path not found in workspace !?!");
                return;
            }

            fmepath = fmepath.Replace("fme.exe", "fmeworkbench.exe");
            if (!File.Exists(fmepath))
            {
                Console.WriteLine("FME Workbench not found: " + fmepath);
                MessageBox.Show("Designated FME not found, did you uninstall it ?");
                return;
            }
            Console.WriteLine("Starting: " + fmepath);
            // The quotes keep a workspace path with spaces as a single argument.
            string path2 = "\"" + path + "\"";
            ProcessStartInfo p = new ProcessStartInfo(fmepath, path2);
            Process.Start(p);
            System.Threading.Thread.Sleep(3000);
        }
    }
}

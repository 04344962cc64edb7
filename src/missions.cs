using System.Collections;
using System.IO;
using System.Windows.Forms;

namespace commandPractice1
{
    /// <summary>ミッション（入力すべきコマンド）を管理します</summary>
    class missions
    {
        /// <summary>まだクリアされていないミッションです</summary>
        private ArrayList remaining = new ArrayList();

        /// <summary>ini\missions.txtを読み込みます。一行がひとつのミッションです</summary>
        public missions()
        {
            string filePath = Path.GetDirectoryName(
                System.Reflection.Assembly.GetExecutingAssembly().Location);
            filePath += "\\ini\\missions.txt";

            try
            {
                foreach (string textLine in File.ReadAllLines(filePath, System.Text.Encoding.GetEncoding("utf-8")))
                {
                    // Empty lines and lines starting with "//" are not missions.
                    if (textLine.Length > 0 && textLine.IndexOf("//") != 0)
                    {
                        remaining.Add(textLine);
                    }
                }
            }
            catch (System.IO.IOException)
            {
                // Without the file there are no missions.
            }
        }

        /// <summary>cmdがまだクリアされていないミッションならクリアして知らせます</summary>
        public void checkCommand(string cmd)
        {
            if (!remaining.Contains(cmd))
            {
                return;
            }
            // A cleared mission is removed, so the same input never clears it again.
            remaining.Remove(cmd);
            string message = "ミッションクリア：" + cmd;
            if (remaining.Count == 0)
            {
                message += "\r\nすべてのミッションをクリアしました";
            }
            MessageBox.Show(message, "ミッション");
        }
    }
}

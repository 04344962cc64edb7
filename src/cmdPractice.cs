/* ディレクトリおよびファイル名にスペースを使わないでください。制御文字だからダメだと思いますが、
 * あと、改行をファイルの最初と最後両方に入れないでください。もちろん改行しなければ動きません。
 * それから、双方向通信ができません。うそのコマンドは作れるけど、ルータの状態を変える命令を実行してもルータは変わりませんので期待しないでください。
 * あと、コメントのないところで急に改行したり、ネストは適当です。
 * さらに、コードが乱雑で他の人が読みにくいと思いますので、参考にならないと思います。
 * 
 * 午後7時3分 2011 03 19
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;

namespace commandPractice1
{
    public partial class cmdPractice : Form
    {
        /// <summary>
        /// One prompt-change rule read from a change_prompt or change_prompt_password line of
        /// settings.ini. chmod applies it when the typed command starts with commandHeadString,
        /// contains commandIncludeString, and the current prompt contains promptIncludeString. An
        /// empty string in any of the three matches anything.
        /// </summary>
        private class aPrompt
        {
            /// <summary>
            /// loadIni fills the first three fields from the comma-separated items inside the
            /// parentheses, in that order, and newPrompt from everything after the first "=".
            /// </summary>
            public string commandHeadString, commandIncludeString, 
                promptIncludeString, newPrompt;
        }
        

        /// <summary>ファイル管理クラスです</summary>
        class Files
        {
            /// <summary>files内のインデックスの内容を返します</summary>
            public FileName getName(int index)
            {
                // Casts the stored object back to FileName. An index outside 0..count()-1 makes
                // ArrayList throw ArgumentOutOfRangeException.
                return (FileName)files[index];
            }

            /// <summary>
            /// Returns word wordNum of file fileNum. complete only asks for indexes below that
            /// file's numOfWords(), so the array access stays in range there.
            /// </summary>
            public string getWord(int fileNum, int wordNum)
            {
                return ((FileName)files[fileNum]).words[wordNum];
            }

            /// <summary>files内に新たにfileNameのFileNameを追加します</summary>
            public void addName(string fileName)
            {
                // The constructor strips ".txt" and splits the name into words, so the list holds
                // parsed names rather than raw strings.
                files.Add(new FileName(fileName));
            }

            /// <summary>files内に新たにfnのFileNameを追加します</summary>
            public void add(FileName fn)
            {
                files.Add(fn);
            }

            /// <summary>ファイル一覧を複製します</summary>
            public Files Clone()
            {
                // The new list holds the same FileName references. Adding to or removing from the
                // copy leaves this list unchanged, but the FileName objects and their words arrays
                // are shared.
                ArrayList tmpFiles = new ArrayList();
                for (int i = 0; i < files.Count; i++)
                {
                    tmpFiles.Add(files[i]);
                }
                Files copy = new Files();
                copy.files = tmpFiles;

                return copy;
            }

            /// <summary>
            /// Holds FileName objects only; getName and getWord cast without checking. Clone
            /// replaces this field on the copy.
            /// </summary>
            public ArrayList files = new ArrayList();

            public void remove(int index)
            {
                // ArrayList.Remove deletes the first element equal to files[index]. FileName does
                // not override Equals, so that is the first occurrence of that same object.
                files.Remove(files[index]);
            }

            /// <summary>files内に格納されている数を返します</summary>
            public int count()
            {
                return files.Count;
            }

        }

        /// <summary>ファイル名を扱います</summary>
        class FileName
        {
            /// <summary>
            /// Example: "show_ip_route.txt" becomes "show_ip_route" and then ["show","ip","route"].
            /// The cut happens at the first ".txt" found anywhere in the name. A name with no
            /// separator gives a one-word array, and "" gives [""].
            /// </summary>
            public FileName(string fName)
            {

                //末尾に".txt"があれば削除する
                int position = fName.IndexOf(".txt");
                if (position != -1)
                {
                    fName = fName.Substring(0, position);
                }
                // Names read from the commands folder use underscores, while complete passes typed
                // text with spaces. The first space decides which separator is used, so a single
                // typed word containing "_" is split on the underscore.
                if (fName.IndexOf(' ') != -1)
                {
                    words
                        = fName.Split(' ');
                }
                else
                {
                    words
                        = fName.Split('_');
                }
            }


            /// <summary>
            /// Set only by the constructor, so it is never null once a FileName exists.
            /// </summary>
            public string[] words;

            /// <summary>文字列配列のindex番目の文字列を返します</summary>
            public string getWord(int index)
            {
                return words[index];
            }

            /// <summary>要素数を返します</summary>
            public int numOfWords()
            {
                return words.Length;
            }

            /// <summary>"ファイル名" + ".txt" で返す</summary>
            public string generateFileName()
            {
                // Rebuilds the underscore form of the words plus ".txt". Example: ["show","ip"]
                // gives "show_ip.txt". Spaces in the original name come back as underscores.
                string tmp = "";
                for (int i = 0; i < words.Length; i++)
                {
                    tmp += words[i];
                    if (i != words.Length - 1)
                    {
                        tmp += "_";
                    }
                }
                tmp += ".txt";
                return tmp;
            }
        }

        /// <summary>
        /// Matches putc's signature so printWorker can pass putc to Control.Invoke.
        /// </summary>
        private delegate bool printDelegate();

        public string[] cmdBufs;
        /// <summary>
        /// Created only by createLogFile when logging is "true". It stays null otherwise, which is
        /// why writeLog and FormClosing test it before use.
        /// </summary>
        StreamWriter writer;
        /// <summary>
        /// Prompts that chmod saved before switching mode; the last element is the most recent.
        /// Exit commands pop from the end to return to earlier prompts.
        /// </summary>
        private ArrayList promptStack = new ArrayList();

        /// <summary>cmdBufのコピーです</summary>
        public ArrayList cmdHistory = new ArrayList();
        /// <summary>上下カーソルでのコマンドの履歴の位置を格納します</summary>
        public int cmdHistoryPosition = -1;
        /// <summary>settings.iniのexit_commandの一覧です</summary>
        public ArrayList exitCommands = new ArrayList();

        //settings.iniから読み取った値を格納
        private string prompt = ">";
        /// <summary>
        /// Drawn after the input on screen. clearCursor strips it only when the label's last
        /// character equals this value.
        /// </summary>
        private string cursor = "▮";
        private string hostName = "Switch";
        /// <summary>
        /// Compared with the literal "true". loadIni checks it while reading change_prompt_password
        /// lines, so its own line must appear before those lines in settings.ini for them to load.
        /// </summary>
        private string require_enable_password = "false";
        private string logging = "false";
        /// <summary>
        /// printErrorMessage stays silent only for the exact text "false"; any other value,
        /// including a typo, enables the messages.
        /// </summary>
        private string error_message = "false";
        /// <summary>
        /// Command prefixes for which execute and printErrorMessage suppress "% Incomplete
        /// command." and the missing-file message. They are compared with the start of the
        /// wildcarded command.
        /// </summary>
        private ArrayList no_error_coms = new ArrayList();
        /// <summary>
        /// Only the exact value "false" in settings.ini turns this off. When on, convertDontCare
        /// treats words starting with an uppercase letter as "[value]".
        /// </summary>
        private bool not_care_upper = true;
        /// <summary>
        /// Filled once by initializeAllFiles during Load. complete and printQuestion search only
        /// this list, so files added to the folder afterwards are not seen.
        /// </summary>
        private Files allFiles = new Files();
        private missions myMissions = new missions();

        public cmdPractice()
        {
            InitializeComponent();
        }

        //プログラムの最初に動くメソッドです
        private void cmdPractice_Load(object sender, EventArgs e)
        {
            // Settings must load first, because hostName, prompt, cursor and logging are used by
            // everything after it. The startup message is printed before createLogFile runs, so it
            // never reaches the log. printf("") leaves at least "\r\n" in the label, which
            // clearCursor needs to find a last character.
            loadIni();//設定ファイルを読み込む
            label1.Text = "";
            printFile("ini\\startup_message.txt");
            Refresh();
            printf("");
            createLogFile();//ログファイルを作る
            initializeAllFiles();
        }

        //プログラムの終了時に動くメソッドです
        private void cmdPractice_FormClosing(object sender, FormClosingEventArgs e)
        {
            //ログファイルを閉じる
            if (writer != null && logging == "true") writer.Close();
        }

        //キー入力が行われるたびに動くメソッドです
        private void cmdPractice_KeyPress(object sender, KeyPressEventArgs e)
        {
            // KeyDown runs before KeyPress for the same key and only sets a flag; this handler
            // does the work. Because the Enter branch runs instead of the append branch, the "\r"
            // is never added to cmdBuf. A one-character command is therefore dropped without
            // history or execution, and only a new prompt is printed.
            if (entered)//エンターキーが押されたら
            {
                clearCursor();
                if (cmdBuf.Length > 1)//文字列が"\r"でなければ
                {
                    // Typed characters go straight into label1 instead of through print, so the
                    // command is logged here separately.
                    writeLog(cmdBuf);
                    print("\r\n");
                    cmdHistory.Add(cmdBuf);
                    // chmod runs on the raw typed text. When it changes or exits a mode it returns
                    // true, and no reply file is printed for that command. Otherwise execute runs,
                    // and missions.checkCommand ends up being called once from each method.
                    if (!chmod(cmdBuf))
                    {
                        execute(cmdBuf);
                    }
                }
                printPrompt();
                cmdBuf = "";
                // Resets history browsing, so the next Up arrow starts again from the newest
                // entry.
                AutoScrollPosition = new System.Drawing.Point(0, 60000);
                cmdHistoryPosition = -1;
                entered = false;
            }
            else if (backSpaced)//バックスペースが押されたら
            {
                if (cmdBuf.Length > 0)
                {
                    clearCursor();
                    // The cursor was removed first, so this deletes the last typed character and
                    // puts the cursor back. The label and cmdBuf each lose one character. When
                    // cmdBuf is empty nothing changes, which stops Backspace from eating into the
                    // prompt.
                    label1.Text = label1.Text.Substring(0, label1.Text.Length - 1) + cursor;
                    cmdBuf = cmdBuf.Substring(0, cmdBuf.Length - 1);
                }
                backSpaced = false;
            }
            else if (tabbed)//TABキーが押されたら
            {
                clearCursor();
                // The whole prompt line is reprinted on a new line, and the completion is appended
                // there. The previous line stays on screen without a cursor.
                print("\r\n" + hostName + prompt + cmdBuf);
                string tabbedCmd = tabbedCommand(cmdBuf);
                if (tabbedCmd.Length > 0)
                {
                    // Only the missing tail of the last word is added, so the earlier abbreviated
                    // words in cmdBuf stay as typed.
                    print(tabbedCmd + cursor);
                    cmdBuf += tabbedCmd;
                }
                tabbed = false;
            }
            else if (e.KeyChar.ToString() == "?")
            {
                clearCursor();
                printf("?");
                printQuestion(cmdBuf);
                print(hostName + prompt + cmdBuf + cursor);
            }
            else//ここからが通常の文字入力が行われたとき
            {
                clearCursor();
                // Each ordinary key adds one character to cmdBuf and the same character plus the
                // cursor to the label, keeping the two in step for Backspace and history.
                label1.Text += e.KeyChar.ToString() + cursor;
                Refresh();
                this.AutoScrollPosition = new System.Drawing.Point(0, 60000);
                cmdBuf += e.KeyChar.ToString();
            }
        }

        //キーボードのキーが押されたら
        private void cmdPractice_KeyDown(object sender, KeyEventArgs e)
        {
            // Only flags are set here for Enter, Backspace and Tab; KeyPress reads and resets
            // them. The Up and Down arrows are handled fully in this method.
            if (e.KeyData == Keys.Return)
            {
                entered = true;
            }
            else if (e.KeyData == Keys.Back)
            {
                backSpaced = true;
            }
            else if (e.KeyData == Keys.Tab)
            {
                tabbed = true;
            }
            else if (e.KeyData == Keys.Up)
            {
                // The first Up press jumps to the newest entry. Later presses step to older
                // entries and stop at index 0.
                if (cmdHistory.Count == 0)
                {
                    return;
                }
                if (cmdHistoryPosition == -1)
                {
                    cmdHistoryPosition = cmdHistory.Count - 1;
                }
                else if (cmdHistoryPosition > 0)
                {
                    cmdHistoryPosition--;
                }
                clearCursor();
                // The cursor is already gone, so removing cmdBuf.Length characters deletes exactly
                // the current input. Example: with "Switch>sh" and cmdBuf "sh", this leaves
                // "Switch>", then "show ip" and the cursor are appended.
                label1.Text = label1.Text.Substring(0, label1.Text.Length - cmdBuf.Length);
                label1.Text = label1.Text + cmdHistory[cmdHistoryPosition] + cursor;
                cmdBuf = (string)cmdHistory[cmdHistoryPosition];
            }
            else if (e.KeyData == Keys.Down)
            {
                // Down works only while browsing, stops at the newest entry and does not return
                // to an empty line.
                if (cmdHistoryPosition != -1 && cmdHistoryPosition < cmdHistory.Count - 1)
                {
                    clearCursor();
                    cmdHistoryPosition++;
                    label1.Text = label1.Text.Substring(0, label1.Text.Length - cmdBuf.Length);
                    label1.Text = label1.Text + cmdHistory[cmdHistoryPosition] + cursor;
                    cmdBuf = (string)cmdHistory[cmdHistoryPosition];
                }
            }
        }

        //プロンプトを出力する
        private void printPrompt()
        {
            print("\r\n");
            // A prompt containing "password" in any letter case is printed without the host name.
            if (prompt.ToUpper().IndexOf("PASSWORD") == -1)
            {
                print(hostName);
            }
            print(prompt + cursor);
        }

        /// <summary>
        /// 与えられたコマンド文字列のコマンド名を受け取り、名前を補完して返します
        /// </summary>
        public string tabbedCommand(string command)
        {
            // Example: "sh ip ro". complete("sh ip") may give "show ip", so command becomes "show
            // ip ro" and the prefix becomes "show_ip_ro". A file named show_ip_route.txt starts
            // with that prefix and has no "_" after position 10. The dot is at index 13, so "ute"
            // is returned. If a word followed, the tail would end with a space.
            if (command.Length < 2)
            {
                return "";
            }
            if(command.Substring(command.Length - 1) == " ")
            {
                return "";
            }
            int spacePosition = command.IndexOf(" ");
            // Earlier words are expanded and wildcarded only when there is a space after the first
            // character. A single word is matched against file names as typed.
            if (spacePosition != -1 & spacePosition != 0)
            {
                string commandCmd = command.Substring(0, command.LastIndexOf(" "));
                command = complete(commandCmd) +
                    command.Substring(command.LastIndexOf(" "));
                command = convertDontCare(command);
            }

            try
            {
                string fileNamePrefix = replaceSpecialChar(command);
                string dirPath =
                    Path.GetDirectoryName(
                    System.Reflection.Assembly.GetExecutingAssembly().Location)
                    + "\\commands\\";

                // Files are tried in the order Directory.GetFiles returns them; the first name
                // starting with the prefix wins.
                string[] files = System.IO.Directory.GetFiles(dirPath);
                string fileName = "";
                for (int i = 0; i < files.Length; i++)
                {
                    fileName = Path.GetFileName(files[i]);

                    if (fileName.IndexOf(fileNamePrefix) == 0)
                    {
                        int indexOfUnderBar = fileName.IndexOf("_", fileNamePrefix.Length);
                        // The first "." in the file name is taken as the start of the extension.
                        int indexOfDot = fileName.IndexOf(".");
                        string tmp;
                        if (indexOfUnderBar == -1)
                        {
                            tmp = fileName.Substring(fileNamePrefix.Length, indexOfDot - fileNamePrefix.Length);
                        }
                        else
                        {
                            tmp = fileName.Substring(
                                fileNamePrefix.Length, indexOfUnderBar - fileNamePrefix.Length)
                                + " ";
                        }
                        // Turns underscores and full-width characters back into the spaces and
                        // symbols the user types.
                        tmp = replaceSpecialCharUndo(tmp);
                        return tmp;
                    }
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, "例外");
            }

            return "";
        }

        /// <summary>画面に出力します</summary>
        public void print(string message)
        {
            // Example: at 20001 characters the first 10000 are dropped before appending, so the
            // label stays near 20000 characters. Every message passed here is also written to the
            // log.
            if (label1.Text.Length > 20000)
            {
                label1.Text = label1.Text.Substring(10000);
            }
            label1.Text += message;
            this.AutoScrollPosition = new Point(0, 60000);//表示範囲を一番下に設定
            writeLog(message);
        }

        /// putcメソッドをUIスレッドから呼ぶ
        private void printWorker()
        {
            // Invoke runs putc on the UI thread that owns label1 and blocks the calling thread
            // until putc returns.
            this.Invoke(new printDelegate(putc));
        }

        private string putcString = "";
        private bool putcInsertReturn = false;
        /// <summary>putcStringを一文字ずつ画面に出力します</summary>
        private bool putc()
        {
            // Shows putcString one character at a time with a 0.1 s pause each, so 20 characters
            // take about 2 s. Unlike print, nothing here is logged.
            try
            {
                for (int i = 0; i < putcString.Length; i++)
                {
                    label1.Text += putcString[i].ToString();
                    label1.Refresh();
                    this.AutoScrollPosition = new Point(0, 60000);//表示範囲を一番下に設定
                    Thread.Sleep(100);//スレッドの動作を0.1秒間停止
                }
                if (putcInsertReturn)
                {
                    label1.Text += "\r\n";
                }
                return true;
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, "例外");
                return false;
            }
        }

        /// <summary>
        /// 画面に出力します。改行文字が付きます
        /// </summary>
        public void printf(string message)
        {
            // print logs the added "\r\n" as well, so log lines end the same way as screen lines.
            print(message + "\r\n");
            this.AutoScrollPosition = new Point(0, 60000);//表示範囲を一番下に設定
        }

        /// <summary>指定したファイルの内容を画面に表示します</summary>
        private bool printFile(string fileName)
        {
            // The path is relative to the executable's folder. Lines starting with "//" at column
            // 0 are skipped, and each kept line gets "\r\n". Nothing is printed until the whole
            // file has been read, so a missing file shows nothing. An empty file prints "" and
            // still returns true, which execute treats as a found reply.
            string filePath = Path.GetDirectoryName(
                System.Reflection.Assembly.GetExecutingAssembly().Location);
            filePath += "\\" + fileName;
            string textLine = "";
            string printingLine = "";

            try
            {
                using (StreamReader reader =
                    new System.IO.StreamReader(filePath, System.Text.Encoding.GetEncoding("utf-8")))//ファイルを開く
                {
                    while ((textLine = reader.ReadLine()) != null)
                    {
                        if(textLine.IndexOf("//") != 0)
                        {
                            printingLine += textLine + "\r\n";
                        }
                    }
                }
                print(printingLine);
                return true;
            }
            catch (System.IO.IOException)
            {
                // FileNotFoundException and DirectoryNotFoundException are both IOExceptions, so a
                // missing reply file returns false quietly. execute relies on that to try its next
                // fallback.
                return false;
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, "例外");
                return false;
            }
        }


        /// <summary>設定ファイルを読み込みます</summary>
        private void loadIni()
        {
            // Unlike the UTF-8 reply files, settings.ini is read as Shift_JIS. Each line goes to
            // the first branch whose key starts the line, and its value is everything after the
            // first ":". With no ":", position is -1 and the whole line becomes the value.
            string filePath = Path.GetDirectoryName(
                System.Reflection.Assembly.GetExecutingAssembly().Location);
            filePath += "\\ini\\settings.ini";
            string textLine;

            try
            {
                using (StreamReader reader =
                new System.IO.StreamReader(filePath, System.Text.Encoding.GetEncoding("Shift_JIS")))
                {
                    while ((textLine = reader.ReadLine()) != null)
                    {
                        // An error on one line, such as a change_prompt with fewer than three
                        // items, shows a message box and reading continues with the next line.
                        try
                        {
                            //設定ファイルに //で始まるコメントを付けられるようにする
                            if (textLine.IndexOf("//") == 0)
                            {
                                continue;
                            }
                            else if (textLine.IndexOf("no_error_command") == 0)//入力間違いでもメッセージを表示しないコマンドの格納
                            {
                                int position = textLine.IndexOf(":");
                                no_error_coms.Add(textLine.Substring(position + 1, textLine.Length - position - 1));
                            }
                            else if (textLine.IndexOf("change_prompt:") == 0)//プロンプトを変える (change_prompt:(commandPractice,validate,data)=validate#
                            {
                                // The first "(", ")" and "=" are used. Example:
                                // "change_prompt:(conf,t,#)=(config)#" gives items conf, t and #,
                                // and newPrompt "(config)#". Items must not contain a comma, ")"
                                // or "=".
                                int fromPosition = textLine.IndexOf("(");
                                int toPosition = textLine.IndexOf(")");
                                int equalPosition = textLine.IndexOf("=");
                                string[] items =
                                    textLine.Substring(fromPosition + 1, toPosition - fromPosition - 1) .Split(',');
                                aPrompt ap = new aPrompt();
                                ap.commandHeadString = items[0];
                                ap.commandIncludeString = items[1];
                                ap.promptIncludeString = items[2];
                                ap.newPrompt = textLine.Substring(equalPosition + 1);
                                changePrompts.Add(ap);
                            }
                            else if (require_enable_password=="true" && textLine.IndexOf("change_prompt_password:") == 0)
                            {//特権モードでの（コンフィガレーションやＩＦモードなどへの）プロンプト設定
                                int fromPosition = textLine.IndexOf("(");
                                int toPosition = textLine.IndexOf(")");
                                int equalPosition = textLine.IndexOf("=");

                                string[] items =
                                    textLine.Substring(fromPosition + 1, toPosition - fromPosition - 1).Split(',');
                                aPrompt ap = new aPrompt();
                                ap.commandHeadString = items[0];
                                ap.commandIncludeString = items[1];
                                ap.promptIncludeString = items[2];
                                ap.newPrompt = textLine.Substring(equalPosition + 1);
                                changePrompts.Add(ap);
                            }

                            else if (textLine.IndexOf("hostname") == 0)//見ればわかる
                            {
                                int position = textLine.IndexOf(":");
                                hostName = textLine.Substring(position + 1, textLine.Length - position - 1);
                                // Each hostname line adds another "name - " in front of the window
                                // title.
                                this.Text = hostName + " - " + this.Text;
                            }
                            else if (textLine.IndexOf("require_enable_password") == 0)//見ればわかる
                            {
                                int position = textLine.IndexOf(":");
                                require_enable_password = textLine.Substring(position + 1, textLine.Length - position - 1);
                            }
                            else if (textLine.IndexOf("logging") == 0)//見ればわかる
                            {
                                int position = textLine.IndexOf(":");
                                logging = textLine.Substring(position + 1, textLine.Length - position - 1);
                            }
                            else if (textLine.IndexOf("error_message") == 0)//見ればわかる
                            {
                                int position = textLine.IndexOf(":");
                                error_message = textLine.Substring(position + 1, textLine.Length - position - 1);
                            }
                            else if (textLine.IndexOf("not_care_upper") == 0)//見ればわかる
                            {
                                int position = textLine.IndexOf(":");
                                string tmp =
                                textLine.Substring(position + 1, textLine.Length - position - 1);
                                if (tmp.Equals("false"))
                                {
                                    not_care_upper = false;
                                }
                            }
                            else if (textLine.IndexOf("default_prompt") == 0)
                            {
                                int position = textLine.IndexOf(":");
                                prompt = textLine.Substring(position + 1, textLine.Length - position - 1);
                            }
                            else if (textLine.IndexOf("exit_command") == 0)
                            {
                                int position = textLine.IndexOf(":");
                                exitCommands.Add(textLine.Substring(position + 1, textLine.Length - position - 1));
                            }
                            else if (textLine.IndexOf("cursor") == 0)
                            {
                                int position = textLine.IndexOf(":");
                                cursor = textLine.Substring(position + 1, textLine.Length - position - 1);
                            }
                        }
                        catch (Exception err)
                        {
                            MessageBox.Show(err.Message, "設定ファイルのエラー");
                        }
                    }
                }
            }
            catch (System.IO.IOException)
            {
                // Only the file-open failure reaches here. Every setting keeps its field default.
                MessageBox.Show("settings.iniが見つかりません", "例外");
            }
        }

        /// <summary>
        /// 与えられたcmd文字列でcommandsフォルダ内のファイルを走査し、前方一致
        /// した最初のコマンド名を返す
        /// </summary>
        private string complete(string cmd)
        {
            // Only one trailing space is removed; execute has already reduced runs of spaces.
            if (cmd.LastIndexOf(" ") == cmd.Length - 1)
            {
                cmd = cmd.Substring(0, cmd.Length - 1);

            }
            // Typed words are compared position by position with each file's underscore-separated
            // words.
            FileName inputFileName = new FileName(cmd);

            //ループでファイル名一覧のそれぞれの文字列配列を参照し、
            //cmdの文字列配列のindex番目文字列と比較して、
            //一文字目が一致するファイル名が見つかったらそのファイル名を含む
            //cmdと同じ数のindexを持つ文字列配列のifnameを返す
            int fileTotalNum = allFiles.count();
            int cmdWordNum = inputFileName.numOfWords();
            for (int i = 0; i < fileTotalNum; i++)
            {
                int fileWordNum = allFiles.getName(i).numOfWords();
                if (cmdWordNum <= fileWordNum)
                {
                    for (int index = 0; index < cmdWordNum; index++)
                    {
                        string typedWord = inputFileName.getWord(index);
                        string fileWord = allFiles.getWord(i, index);
                        // A typed word matches when it is a prefix of the file word, or when it
                        // starts with a digit and the file word is "[value]". Example: "int 0/1"
                        // matches interface_[value].txt and returns "interface [value]". Files
                        // with fewer words than were typed are skipped.
                        if (fileWord.IndexOf(typedWord) == 0 || (beginDigit(typedWord) && fileWord.Equals("[value]")))
                        {
                            //typedWordの文字列がfileNameのcmd.numOfWord()番目の文字列と合致するかを調べる処理
                            if (index + 1 == cmdWordNum)//最後の文字列まで調べたら次のループでfileName作成に移る
                            {
                                // The result holds only as many words as were typed, taken from
                                // the file name. Example: "sh ip" matched against show_ip_route
                                // gives "show ip".
                                FileName matchedFile = allFiles.getName(i);
                                string completedCommand = "";
                                for (int j = 0; j < cmdWordNum; j++)
                                {
                                    completedCommand += matchedFile.getWord(j);
                                    if (j < matchedFile.numOfWords() - 1)
                                    {
                                        completedCommand += " ";
                                    }
                                }
                                //末尾に空白があればトル
                                if (completedCommand.LastIndexOf(" ") == completedCommand.Length - 1)
                                {
                                    completedCommand = completedCommand.Substring(0, completedCommand.Length - 1);
                                }
                                return completedCommand;
                            }
                        }
                        else//一致しなかった場合、ここに来る
                        {
                            break;
                        }

                    }
                }
            }

            // Goes to the console only, not to the form. The typed command is returned unchanged
            // apart from the trailing-space trim.
            Console.WriteLine("候補が見当たりません");
            return cmd;
        }

        /// <summary>単語の一文字目がintとして変換できたらtrueを返す</summary>
        private bool beginDigit(string word)
        {
            int number;
            if (word.Length > 0)
            {
                // Only the first character is tested. "0/1" gives true, "Fa0" gives false, and
                // "-1" gives false because "-" alone does not parse.
                if (int.TryParse(word.Substring(0, 1), out number))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// allFilesにcommandsファイルを読み込む。commnadPractice起動中にフォルダを
        /// 変更してもallFilesに変化はありません
        /// </summary>
        private void initializeAllFiles()
        {
            string path =
                    Path.GetDirectoryName(
                    System.Reflection.Assembly.GetExecutingAssembly().Location)
                    + "\\commands\\";

            // Every file in the folder is added whatever its extension; FileName strips only
            // ".txt".
            string[] files = System.IO.Directory.GetFiles(path);
            string fileName = "";
            for (int i = 0; i < files.Length; i++)
            {
                fileName = Path.GetFileName(files[i]);
                allFiles.addName(fileName);
            }
        }

        /// <summary>与えられた文字列から推測できるコマンドを表示する</summary>
        private void printQuestion(string command)
        {
            if (command.Length < 2)
            {
                return;
            }
            // lastWord is " " when the input ends in a space. That means the last word is finished
            // and the next file word should be suggested instead of the current one.
            string[] commands = command.Split(' ');
            string lastWord;
            if (command.Substring(command.Length - 1, 1).Equals(" "))
            {
                lastWord = " ";
            }
            else
            {
                lastWord = commands[commands.Length - 1];
            }
            while (true)
            {
                if (command.Substring(command.Length - 1, 1).Equals(" "))
                {
                    command = command.Substring(0, command.Length - 1);
                    continue;
                }
                else
                {
                    break;
                }
            }

            // Re-split after trailing spaces are removed, so the array has no empty last word.
            commands = command.Split(' ');
            ArrayList stillPrinted = new ArrayList();
            int printPosition = 1;
            for (int i = 0; i < allFiles.count(); i++)
            {
                FileName tmp = allFiles.getName(i);
                int tmpnumOfWords = tmp.numOfWords();
                for (int x = 0; x < commands.Length && x < tmpnumOfWords; x++)
                {
                    if (tmp.getWord(x).IndexOf(commands[x]) != 0)
                    {
                        break;
                    }
                    else if (x + 1 == commands.Length)
                    {
                        string message = "";
                        // Example: "show i" against show_ip_route: "i" is shorter than "ip", so
                        // "ip" is listed. For "show ip" or "show " the next word, "route" or "ip",
                        // is listed. If the file has no next word the message is empty.
                        if (lastWord.Length < tmp.getWord(x).Length && lastWord != " ")
                        {
                            message = tmp.getWord(x);
                        }
                        else
                        {
                            if (commands.Length < tmpnumOfWords)
                            {
                                message = tmp.getWord(commands.Length);
                            }
                        }

                        if (!checkStillPrinted(message, stillPrinted))
                        {
                            // printPosition starts at 1, so the break comes before the 6th, 12th
                            // and later candidates. That puts five on the first line and six on
                            // each later line.
                            if (printPosition % 6 == 0)
                            {
                                print("\r\n");
                            }
                            printPosition++;
                            print("   " + message);
                        }
                        break;
                    }
                }
            }
            print("\r\n");
        }

        /// <summary>文字列の多重出力を防ぐ</summary>
        private bool checkStillPrinted(string message, ArrayList stillPrinted)
        {
            // Returns true for a repeat; otherwise it records the message and returns false, so
            // one call both tests and marks.
            for (int i = 0; i < stillPrinted.Count; i++)
            {
                if (message == (string)stillPrinted[i])
                {
                    return true;
                }
            }
            stillPrinted.Add(message);
            return false;
        }

        /// <summary>ログファイルを生成する</summary>
        private void createLogFile()
        {
            if (logging != "true")
            {
                return;
            }
            string execPath =
                Path.GetDirectoryName(
                System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\";
            System.DateTime dt = System.DateTime.Now;
            // The name has one-second resolution, and StreamWriter(path) overwrites an existing
            // file with the same name.
            string nameAdder = dt.ToString("yyyyMMddHHmmss");
            writer =
                new StreamWriter(execPath + "log_" + nameAdder +".txt");
        }

        /// <summary>ログファイルに書き込む</summary>
        private void writeLog(string message)
        {
            if (logging == "true" && writer != null)
            {
                try
                {
                    // Output goes to the StreamWriter's buffer. It reaches the file when the
                    // buffer fills or when FormClosing closes the writer.
                    writer.Write(message);
                }
                catch (Exception err)
                {
                    MessageBox.Show(err.Message, "例外");
                }
            }
        }

        /// <summary>ワイルドカード的なものを解く</summary>
        private string convertDontCare(string command)
        {
            // A word starting with a digit, or with an uppercase letter while not_care_upper is
            // on, becomes "[value]", so one reply file serves any argument. Example: "interface
            // FastEthernet0/1" becomes "interface [value]". An empty word, from a leading or
            // doubled space, is left as it is.
            string[] words = command.Split(' ');
            int i;
            for (int j = 0; j < words.Length; j++)
            {
                if (words[j].Length == 0)
                {
                    continue;
                }
                if (int.TryParse(words[j].Substring(0, 1), out i))
                {
                    words[j] = "[value]";
                }
                else if (char.IsUpper(words[j], 0) && not_care_upper)
                {
                    words[j] = "[value]";
                }
            }
            // Rejoined with single spaces, so empty words from doubled spaces come back as doubled
            // spaces and word positions are kept.
            string tmp = "";
            for (int j = 0; j < words.Length; j++)
            {
                tmp += words[j];
                if (j < words.Length - 1)
                {
                    tmp += " ";
                }
            }
            return tmp;
        }

        /// <summary>エラーメッセージを表示する</summary>
        private void printErrorMessage(string cmd)
        {
            if (error_message == "false")
            {
                return;
            }
            // Prefixes in no_error_coms are compared with the wildcarded form. Example: "interface
            // [value]" matches the prefix "interface".
            cmd = convertDontCare(cmd);
            for (int i = 0; i < no_error_coms.Count; i++)
            {
                if (cmd.IndexOf((string)no_error_coms[i]) == 0)
                {
                    return;
                }
            }
            // Shows the reply file name the command would need. Example: "show ip route" gives
            // show_ip_route.txt.
            printf("(ファイル:" + replaceSpecialChar(cmd) + ".txtが見つかりません。");
            printf(cmd + "コマンドを登録してください。)");
        }

        /// <summary>ルータっぽい見栄えにするメソッド。行いたい変更処理の最初に呼ぶ</summary>
        private void clearCursor()
        {
            // Only the last character is compared, and label1 must not be empty or Substring
            // throws.
            if (label1.Text.Substring(label1.Text.Length - 1, 1) == cursor)
            {
                label1.Text = label1.Text.Substring(0, label1.Text.Length - 1);
            }
        }

        /// <summary>ファイルに記述されている 'do ' の文字を消す</summary>
        private string removeDo(string message)
        {
            // "do show run" becomes "show run". "do " alone is exactly 3 characters and is kept;
            // only a lowercase "do" followed by a space is stripped.
            if (message.Length > 3)
            {
                if (message.IndexOf("do ") == 0)
                {
                    return message.Substring(3);
                }
            }
            return message;
        }

        /// <summary>ファイルの存在確認をする</summary>
        private bool fileExistCheck(string fileNamePart)
        {
            //commandsファイルがdata_show_ipなら、
            //fileNamePartはdata_show。
            fileNamePart = replaceSpecialChar(fileNamePart);
            // Matches the part anywhere in a file name, not only at the start. execute passes an
            // already converted string, and converting it again changes nothing.
            string dirPath =
                Path.GetDirectoryName(
                System.Reflection.Assembly.GetExecutingAssembly().Location)
                + "\\commands\\";
            
            string[] files = System.IO.Directory.GetFiles(dirPath);
            string fileName = "";
            for (int i = 0; i < files.Length; i++)
            {
                fileName = Path.GetFileName(files[i]);
                if (fileName.IndexOf(fileNamePart) != -1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>スペースをアンダーバーに置き換える</summary>
        private string replaceSpecialChar(string myCommand)
        {
            /* ファイル名に使えない文字を置き換えます */
            myCommand = myCommand.Replace(" ", "_");
            myCommand = myCommand.Replace(":", "：");
            myCommand = myCommand.Replace("\\", "￥");
            myCommand = myCommand.Replace(";", "；");
            myCommand = myCommand.Replace("*", "＊");
            myCommand = myCommand.Replace("/", "／");
            myCommand = myCommand.Replace("+", "＋");

            myCommand = myCommand.Replace("  ", " ");
            return myCommand;
        }

        /// <summary>アンダーバーをスペースに置き換える</summary>
        private string replaceSpecialCharUndo(string myCommand)
        {
            /* ファイル名に使えない文字を置き換えた物を戻します */
            myCommand = myCommand.Replace("_", " ");
            myCommand = myCommand.Replace("：", ":");
            myCommand = myCommand.Replace("￥", "\\");
            myCommand = myCommand.Replace("；", ";");
            myCommand = myCommand.Replace("＊", "*");
            myCommand = myCommand.Replace("／", "/");
            myCommand = myCommand.Replace("＋", "+");
            return myCommand;
        }

        /// <summary>メイン文章表示処理を行う</summary>
        private void execute(string cmd)
        {
            //連続する空白をひとつにする
            cmd = cmd.Replace("   ", " ");
            cmd = cmd.Replace("  ", " ");

            cmd = removeDo(cmd);
            //コマンド名を補完する
            cmd = complete(cmd);
            // The exact reply file, such as interface_FastEthernet0／1.txt, is tried before the
            // wildcarded one, such as interface_[value].txt. A specific reply therefore overrides
            // the generic one.
            string wildcardedCommand = convertDontCare(cmd);

            string replyPath = "commands\\"
                + replaceSpecialChar(cmd) + ".txt";
            string wildcardedReplyPath = "commands\\"
                + replaceSpecialChar(wildcardedCommand) + ".txt";

            myMissions.checkCommand(cmd);

            if (!printFile(replyPath))//もし*cmd*ファイルがなかったら
            {
                if (!printFile(wildcardedReplyPath))
                {
                    // Example: "show ip" with only show_ip_route.txt present: neither file exists,
                    // but a file name contains "show_ip", so the command is reported as incomplete
                    // rather than unknown.
                    if (fileExistCheck(replaceSpecialChar(wildcardedCommand)))
                    {
                        for (int i = 0; i < no_error_coms.Count; i++)
                        {
                            if (wildcardedCommand.IndexOf((string)no_error_coms[i]) == 0)
                            {
                                return;
                            }
                        }
                        printf("% Incomplete command.");
                    }
                    else
                    {
                        printErrorMessage(cmd);
                    }
                }
            }
        }
        
        /// <summary>プロンプトの変更を伴う処理を行います</summary>
        private bool chmod(string cmd)
        {
            // The raw typed text is passed here, before removeDo and complete, so abbreviations
            // reach checkCommand unexpanded.
            myMissions.checkCommand(cmd);

            for (int i = 0; i < exitCommands.Count; i++)
            {
                if (cmd.IndexOf((string)exitCommands[i]) == 0)
                {
                    // "end" must also match an exit_command prefix to get here. From a prompt
                    // containing "config-" it drops two levels. Example: with the stack
                    // [">","#","(config)#"], prompt becomes "#" and the stack becomes [">"]. This
                    // needs at least two saved prompts.
                    if (cmd.IndexOf("end") == 0
                        && prompt.IndexOf("config-") != -1)
                    {
                        prompt = (string)promptStack[promptStack.Count - 2];
                        promptStack.RemoveAt(promptStack.Count - 1);
                        promptStack.RemoveAt(promptStack.Count - 1);
                    }
                    else if (promptStack.Count > 0)
                    {
                        prompt = (string)promptStack[promptStack.Count - 1];
                        promptStack.RemoveAt(promptStack.Count - 1);
                    }
                    else
                    {
                        // With nothing saved the prompt stays as it is, and only the message file
                        // is shown.
                        printFile("ini\\exitted_message.txt");
                    }
                    return true;
                }
            }

            for (int i = 0; i < changePrompts.Count; i++)//プロンプトの変更
            {
                string commandHeadString = ((aPrompt)changePrompts[i]).commandHeadString;
                string commandIncludeString = ((aPrompt)changePrompts[i]).commandIncludeString;
                string promptIncludeString = ((aPrompt)changePrompts[i]).promptIncludeString;

                // Rules are tried in settings.ini order and the first match wins. The head is
                // tested against the typed text, so "en" does not match a head of "enable".
                if (cmd.IndexOf(commandHeadString) == 0 || commandHeadString == "")
                {
                    if (cmd.IndexOf(commandIncludeString) != -1 || commandIncludeString == "")
                    {
                        if (prompt.IndexOf(promptIncludeString) != -1 || promptIncludeString == "")
                        {

                            // A prompt containing "password" is never saved, so an exit from the
                            // next mode returns to the prompt before the password step.
                            if (prompt.ToUpper().IndexOf("PASSWORD") == -1)
                            {
                                promptStack.Add(prompt);
                            }
                            prompt = ((aPrompt)changePrompts[i]).newPrompt;
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}

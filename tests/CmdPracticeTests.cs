/*
 * Drives the practice window with simulated key presses and checks its screen text, its command
 * buffer, the message boxes it raised and what it logged. xUnit builds a new class instance for
 * each test, so every test starts from a fresh window at the opening banner, and Dispose closes it
 * afterwards. The assertions depend on the data files' contents: replies, abbreviations, mode
 * rules, and a missions list holding exactly show version and show ip route.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace commandPractice1.Tests
{
    /// <summary>One window a test, on the shipped ini/ and commands/ data.</summary>
    public class CmdPracticeTests : IDisposable
    {
        /// <summary>
        /// Created and shown in the field initializer, so the window exists before any test body
        /// runs.
        /// </summary>
        readonly PracticeForm form = new PracticeForm();

        public void Dispose()
        {
            // Logging_WritesCommandsAndRepliesOnClose closes the form itself, and closing a shown
            // form disposes it, so this check skips a second Close.
            if (!form.IsDisposed) form.Close();
        }

        /// <summary>Enables with the password, then enters configuration mode.</summary>
        void EnterConfig()
        {
            form.Run("en");
            form.Run("secret");
            form.Run("conf t");
        }

        [Fact]
        public void Start_ShowsBannerThenPromptOnEnter()
        {
            Assert.Equal("Switch - command practice", form.Text);
            Assert.StartsWith("command practice", form.Screen);
            Assert.Contains("Press RETURN", form.Screen);
            Assert.DoesNotContain("Switch>", form.Screen);
            // Run returns only what follows the typed text, so an empty line gives just the
            // newline, the user prompt and the cursor mark.
            Assert.Equal("\r\nSwitch>▮", form.Run(""));
        }

        [Fact]
        public void RunCommand_AbbreviationPrintsReplyWithoutComments()
        {
            string reply = form.Run("sh ver");
            Assert.Contains("Practice switch software, version 1.0", reply);
            Assert.DoesNotContain("//", reply);
            Assert.EndsWith("\r\nSwitch>▮", reply);
        }

        [Fact]
        public void RunCommand_WildcardsIncompleteMissingNoErrorDoAndShortInput()
        {
            Assert.Contains("line protocol is up", form.Run("show interfaces FastEthernet0/1"));
            Assert.Contains("% Incomplete command.", form.Run("show ip"));
            // An unknown command's words are joined with underscores to name the file looked up,
            // so foo bar looks for foo_bar.txt.
            Assert.Contains("foo_bar.txtが見つかりません", form.Run("foo bar"));
            // A leading space gives an empty first word, which is left as it is.
            Assert.Contains("(ファイル:_foo.txtが見つかりません", form.Run(" foo"));
            // A known command with no reply prints an empty line before the prompt.
            Assert.Equal("\r\n\r\nSwitch>▮", form.Run("description uplink"));
            Assert.Equal("\r\nSwitch>▮", form.Run("x"));
            EnterConfig();
            Assert.Contains("Practice switch software", form.Run("do sh ver"));
            form.Run("int Fa0/1");
            // Words starting with a digit match "[value]" while abbreviations are completed.
            Assert.Equal("\r\n\r\nSwitch(config-if)#▮", form.Run("ip add 10.0.0.1 255.255.255.0"));
        }

        [Fact]
        public void EnablePassword_HidesHostAndAcceptsAnyText()
        {
            Assert.EndsWith("\r\nPassword:▮", form.Run("en"));
            Assert.EndsWith("\r\nSwitch#▮", form.Run("secret"));
            // The password prompt is not saved, so exit returns to the prompt before it.
            Assert.EndsWith("\r\nSwitch>▮", form.Run("exit"));
        }

        [Fact]
        public void ModeChanges_FollowSettingsRulesAndExits()
        {
            EnterConfig();
            Assert.EndsWith("\r\nSwitch(config)#▮", form.Screen);
            Assert.EndsWith("\r\nSwitch(config-if)#▮", form.Run("int Fa0/1"));
            // end goes straight from any configuration level to the privileged prompt, while exit
            // from config mode goes back one level.
            Assert.EndsWith("\r\nSwitch#▮", form.Run("end"));
            form.Run("conf t");
            Assert.EndsWith("\r\nSwitch#▮", form.Run("exit"));
            Assert.EndsWith("\r\nSwitch>▮", form.Run("exit"));
            Assert.Contains("Session closed.", form.Run("exit"));
        }

        [Fact]
        public void Tab_CompletesLastWordButNotAfterSpace()
        {
            form.Type("sh ip ro");
            form.Key(Keys.Tab, '\t');
            Assert.EndsWith("\r\nSwitch>sh ip route▮", form.Screen);
            Assert.Equal("sh ip route", form.cmdBuf);
            // After a trailing space the last word is empty, so Tab leaves the buffer unchanged.
            form.Type(" ");
            form.Key(Keys.Tab, '\t');
            Assert.Equal("sh ip route ", form.cmdBuf);
        }

        [Fact]
        public void Help_ListsNextWordsOnce()
        {
            form.Type("show ?");
            // 8 is the length of show ? plus its line break, so help starts at the first listed
            // word.
            string help = form.Screen.Substring(form.Screen.IndexOf("show ?\r\n") + 8);
            string[] words = help.Split(new[] { ' ', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            // The listed words are compared sorted because their order is not fixed; the fifth
            // word is the reprinted prompt and input, and the ? itself stays out of the buffer.
            Assert.Equal(new[] { "interfaces", "ip", "running-config", "version" }, words.Take(4).OrderBy(w => w));
            Assert.Equal("Switch>show", words[4]);
            Assert.EndsWith("\r\nSwitch>show ▮", form.Screen);
            Assert.Equal("show ", form.cmdBuf);
        }

        [Fact]
        public void History_UpRecallsOlderDownNewer()
        {
            form.Run("sh ver");
            form.Run("sh ip ro");
            form.Key(Keys.Up);
            Assert.Equal("sh ip ro", form.cmdBuf);
            form.Key(Keys.Up);
            Assert.Equal("sh ver", form.cmdBuf);
            Assert.EndsWith("\r\nSwitch>sh ver▮", form.Screen);
            form.Key(Keys.Down);
            Assert.Equal("sh ip ro", form.cmdBuf);
        }

        [Fact]
        public void Backspace_RemovesTypedCharacterButNeverPrompt()
        {
            form.Run("");
            form.Type("sh");
            form.Key(Keys.Back, '\b');
            Assert.Equal("s", form.cmdBuf);
            Assert.EndsWith("\r\nSwitch>s▮", form.Screen);
            form.Key(Keys.Back, '\b');
            form.Key(Keys.Back, '\b');
            Assert.Equal("", form.cmdBuf);
            Assert.EndsWith("\r\nSwitch>▮", form.Screen);
        }

        [Fact]
        public void Logging_WritesCommandsAndRepliesOnClose()
        {
            // A GUID keeps the command unique, so the assertion finds this run in the log rather
            // than an older one.
            string command = "x" + Guid.NewGuid().ToString("N");
            form.Run(command);
            form.Close();
            string dir = Path.GetDirectoryName(typeof(cmdPractice).Assembly.Location);
            // The newest log file by write time is taken as the one this form wrote on Close.
            string log = new DirectoryInfo(dir).GetFiles("log_*.txt").OrderBy(f => f.LastWriteTimeUtc).Last().FullName;
            string text = File.ReadAllText(log);
            Assert.Contains(command + "\r\n(ファイル:" + command + ".txtが見つかりません。", text);
        }

        [Fact]
        public void Missions_ClearOnceAndTellWhenAllAreDone()
        {
            form.Run("sh ver");
            Assert.Equal(new[] { "ミッション|ミッションクリア：show version" }, form.boxes);
            form.Run("sh ver");
            // A cleared mission is gone from the list, so repeating it raises no box.
            Assert.Single(form.boxes);
            form.Run("show ip route");
            Assert.Equal("ミッション|ミッションクリア：show ip route\r\nすべてのミッションをクリアしました", form.boxes[1]);
            Assert.Equal(2, form.boxes.Count);
        }
    }
}

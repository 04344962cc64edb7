using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace commandPractice1.Tests
{
    /// <summary>The real window, shown and driven as the keyboard drives it.</summary>
    class PracticeForm : cmdPractice
    {
        /// <summary>Each MessageBox closed during Enter, as caption + "|" + text.</summary>
        public List<string> boxes = new List<string>();

        public PracticeForm()
        {
            Show();
        }

        public string Screen
        {
            get { return Controls[0].Text; }
        }

        /// <summary>A key's KeyDown, then its KeyPress where the key types a character.</summary>
        public void Key(Keys key, char keyChar = '\0')
        {
            OnKeyDown(new KeyEventArgs(key));
            if (keyChar != '\0')
            {
                OnKeyPress(new KeyPressEventArgs(keyChar));
            }
        }

        public void Type(string text)
        {
            foreach (char c in text)
            {
                OnKeyPress(new KeyPressEventArgs(c));
            }
        }

        /// <summary>Types the text and Enter; returns what the screen shows from Enter on.</summary>
        public string Run(string text)
        {
            Type(text);
            int start = Screen.TrimEnd('▮').Length;
            // A MessageBox is modal: a timer started before Enter records and closes it.
            Timer closer = new Timer { Interval = 50 };
            closer.Tick += delegate
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (box.GetType().Name == "MessageBoxForm")
                    {
                        FieldInfo message = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        boxes.Add(box.Text + "|" + message.GetValue(box));
                        box.Close();
                    }
                }
            };
            closer.Start();
            Key(Keys.Return, '\r');
            closer.Dispose();
            return Screen.Substring(start);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Interop;

namespace VeltaZa.SceneViewer
{
    /// <summary>
    /// Helpers for the start of the viewer and for Windows Forms dialogs shown by WPF windows.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Splits a command line as Windows does in plain cases: white space separates the items,
        /// double quotes group them and are dropped. Item 0 is the program.
        /// </summary>
        public static string[] ParseCommandLine(string commandLine)
        {
            var items = new List<string>();
            var item = new StringBuilder();
            bool quoted = false, started = false;

            foreach (char c in commandLine)
            {
                if (c == '"')
                {
                    quoted = !quoted;
                    started = true;
                }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (started)
                        items.Add(item.ToString());
                    item.Length = 0;
                    started = false;
                }
                else
                {
                    item.Append(c);
                    started = true;
                }
            }
            if (started)
                items.Add(item.ToString());

            return items.ToArray();
        }

        /// <summary>
        /// The main WPF window as the owner of a Windows Forms dialog.
        /// </summary>
        public static System.Windows.Forms.IWin32Window GetMainWin32Window()
        {
            return new Win32Window(new WindowInteropHelper(System.Windows.Application.Current.MainWindow).Handle);
        }

        private class Win32Window : System.Windows.Forms.IWin32Window
        {
            public Win32Window(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; private set; }
        }
    }
}

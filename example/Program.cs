/*
 * Starts a WPF application whose only window is a BaseMainWindow, sized 320 by 120
 * device-independent units and showing one line of text.
 */
using System;
using System.Windows;
using Solredex.CC.MainWindowContorl;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// WPF needs a single-threaded apartment UI thread; without this attribute, creating the
        /// window throws.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            BaseMainWindow window = new BaseMainWindow();
            window.Width = 320;
            window.Height = 120;
            window.Content = "Drag this window against a screen edge, then move the cursor away.";
            // Run shows the window and blocks until the application shuts down, by default when
            // its last window closes.
            new Application().Run(window);
        }
    }
}

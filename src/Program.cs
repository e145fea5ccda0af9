using System;
using System.Windows.Forms;
namespace StoreSettings;

internal static class Program
{
    /// <summary>
    /// The form runs on a multithreaded apartment thread rather than the usual STA.
    /// </summary>
    [MTAThread]
    static void Main() {
        Application.Run(new OptionsForm());
    }
}

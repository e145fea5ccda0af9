using System;
using System.Windows.Forms;
namespace StoreSettings;

internal static class Program
{
    /// <summary>
    /// The form runs on a single-threaded apartment thread, as Windows Forms needs.
    /// </summary>
    [STAThread]
    static void Main() {
        Application.Run(new OptionsForm());
    }
}

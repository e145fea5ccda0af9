/*
 * Tests OptionsForm by seeding Settings, opening the form, driving its controls and then checking
 * both the controls and what Settings reads back from disk. The constructor gives every test its
 * own empty settings folder, since xUnit builds a new instance of this class per test and Settings
 * resolves its file path on each get and set. Tests that fetch printers start the StoreServer
 * program under mono on a free local port, save that address in Settings, and kill the process in
 * finally.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using KTCommon;
using Xunit;
namespace StoreSettings.Tests;

public class OptionsFormTests
{
    public OptionsFormTests() {
        // Mono puts the application-data folder under XDG_CONFIG_HOME: keep the user's own settings untouched.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
    }

    /// <summary>
    /// DoEvents runs the messages queued by Show, so the form's load work is done before the test
    /// reads any control.
    /// </summary>
    static OptionsForm Open() {
        var form = new OptionsForm();
        form.Show();
        Application.DoEvents();
        return form;
    }

    /// <summary>
    /// Looks up only the form's direct children by Name; the cast throws if the control found is of
    /// another type.
    /// </summary>
    static T Find<T>(Form form, string name) where T : Control => (T)form.Controls[name];

    /// <summary>
    /// Moving focus from field to next raises the field's leave and validation handlers, and
    /// DoEvents lets them run before the caller checks focus or text.
    /// </summary>
    static void Leave(Control field, string text, Control next) {
        field.Focus();
        field.Text = text;
        next.Focus();
        Application.DoEvents();
    }

    static int FreePort() {
        // Port 0 lets the system choose an unused port; the listener is stopped so StoreServer can
        // bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    static Process StartStoreServer(int port, params string[] printers) {
        // Each printer name is quoted so a name with spaces, such as "Kitchen, 2nd floor", reaches
        // StoreServer as one argument.
        string arguments = string.Join(" ", new[] { "StoreServer.exe", port.ToString() }.Concat(printers.Select(p => "\"" + p + "\"")));
        var server = Process.Start(new ProcessStartInfo("mono", arguments) {
            WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory, UseShellExecute = false, RedirectStandardOutput = true });
        // Waits for the "Listening" line StoreServer prints after its listener starts, so requests
        // are not sent before it can answer them.
        server.StandardOutput.ReadLine();
        return server;
    }

    static void SaveServer(int port) {
        Settings.Server = "127.0.0.1";
        Settings.Port = port.ToString();
    }

    [Fact]
    public void StartShowsSavedSettings() {
        Settings.Server = "127.0.0.5";
        Settings.Port = "11000";
        Settings.UserId = "kasir";
        Settings.Password = "секрет";
        Settings.Printers = new[] { "Каса 1", "Kitchen, 2nd floor" };
        Settings.DefaultPrinter = "Kitchen, 2nd floor";
        var form = Open();
        Assert.Equal("127.0.0.5", Find<TextBox>(form, "textBoxServer").Text);
        Assert.Equal("11000", Find<TextBox>(form, "textBoxPort").Text);
        Assert.Equal("kasir", Find<TextBox>(form, "textBoxUserId").Text);
        Assert.Equal("секрет", Find<TextBox>(form, "textBoxPassword").Text);
        Assert.Equal("Kitchen, 2nd floor", Find<Label>(form, "labelSelectedPrinter").Text);
        var printers = Find<ComboBox>(form, "comboBoxPrinters");
        Assert.Equal(new[] { "Каса 1", "Kitchen, 2nd floor" }, printers.Items.Cast<string>());
        Assert.Equal("Kitchen, 2nd floor", printers.SelectedItem);
        form.Dispose();
    }

    [Fact]
    public void StartWithNothingSavedShowsEmptyFields() {
        var form = Open();
        foreach (string name in new[] { "textBoxServer", "textBoxPort", "textBoxUserId", "textBoxPassword" }) {
            Assert.Equal("", Find<TextBox>(form, name).Text);
        }
        Assert.Empty(Find<ComboBox>(form, "comboBoxPrinters").Items);
        form.Dispose();
    }

    [Fact]
    public void OkSavesFieldsAndSelectedPrinter() {
        Settings.Printers = new[] { "Каса 1", "Kitchen, 2nd floor" };
        var form = Open();
        Find<TextBox>(form, "textBoxServer").Text = "127.0.0.7";
        Find<TextBox>(form, "textBoxPort").Text = "12000";
        Find<TextBox>(form, "textBoxUserId").Text = "kasir";
        Find<TextBox>(form, "textBoxPassword").Text = "секрет";
        Find<ComboBox>(form, "comboBoxPrinters").SelectedIndex = 1;
        Find<Button>(form, "buttonOK").PerformClick();
        // Clicking OK both saves and closes the form, which disposes it.
        Assert.True(form.IsDisposed);
        Assert.Equal(new[] { "127.0.0.7", "12000", "kasir", "секрет", "Kitchen, 2nd floor" },
            new[] { Settings.Server, Settings.Port, Settings.UserId, Settings.Password, Settings.DefaultPrinter });
    }

    [Fact]
    public void OkWithNoPrinterSelectedKeepsSavedDefault() {
        Settings.DefaultPrinter = "Каса 1";
        var form = Open();
        // Printers is empty here, so the combo box has no items and no selection to save over
        // "Каса 1".
        Assert.Null(Find<ComboBox>(form, "comboBoxPrinters").SelectedItem);
        Find<Button>(form, "buttonOK").PerformClick();
        Assert.Equal("Каса 1", Settings.DefaultPrinter);
    }

    [Fact]
    public void CancelDoesNotSave() {
        // Mono validates every field when a form closes: a saved server and port let Cancel close it.
        SaveServer(11000);
        var form = Open();
        Find<TextBox>(form, "textBoxServer").Text = "127.0.0.9";
        Find<Button>(form, "buttonCancel").PerformClick();
        Assert.True(form.IsDisposed);
        Assert.Equal("127.0.0.1", Settings.Server);
    }

    [Fact]
    public void PortCheckKeepsFocusOnTextAndRevertsOutOfRange() {
        Settings.Port = "11000";
        var form = Open();
        var port = Find<TextBox>(form, "textBoxPort");
        var userId = Find<TextBox>(form, "textBoxUserId");
        // "abc" is not a number, so validation keeps focus in the port box instead of letting it
        // move to the user box.
        Leave(port, "abc", userId);
        Assert.True(port.Focused);
        foreach (string outOfRange in new[] { "0", "70000" }) {
            Leave(port, outOfRange, userId);
            // 0 and 70000 lie outside the port range, so the box goes back to the loaded 11000;
            // 65535, the highest port, is kept.
            Assert.Equal("11000", port.Text);
        }
        Leave(port, "65535", userId);
        Assert.Equal("65535", port.Text);
        form.Dispose();
    }

    [Fact]
    public void ServerCheckPassesOnlyIpAddress() {
        var form = Open();
        var server = Find<TextBox>(form, "textBoxServer");
        var getPrinters = Find<Button>(form, "buttonGetPrinters");
        // A host name fails the check and holds focus; an IP address lets focus move on.
        Leave(server, "store.local", getPrinters);
        Assert.True(server.Focused);
        Leave(server, "127.0.0.1", getPrinters);
        Assert.True(getPrinters.Focused);
        form.Dispose();
    }

    [Fact]
    public void FindPrintersFillsListAndStoresItEvenOnCancel() {
        int port = FreePort();
        var storeServer = StartStoreServer(port, "Каса 1", "Kitchen, 2nd floor");
        try {
            SaveServer(port);
            // Saving the default before the fetch lets the test check that the fetched list
            // selects it again.
            Settings.DefaultPrinter = "Kitchen, 2nd floor";
            var form = Open();
            Find<Button>(form, "buttonGetPrinters").PerformClick();
            var printers = Find<ComboBox>(form, "comboBoxPrinters");
            Assert.Equal(new[] { "Каса 1", "Kitchen, 2nd floor" }, printers.Items.Cast<string>());
            Assert.Equal("Kitchen, 2nd floor", printers.SelectedItem);
            Find<Button>(form, "buttonCancel").PerformClick();
            // A new form reads Settings afresh, so its list shows that the fetch was stored even
            // though Cancel was clicked.
            var next = Open();
            Assert.Equal(new[] { "Каса 1", "Kitchen, 2nd floor" }, Find<ComboBox>(next, "comboBoxPrinters").Items.Cast<string>());
            next.Dispose();
        }
        finally {
            storeServer.Kill();
        }
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void FindPrintersNotFoundShowsMessageAndKeepsList(bool serverWithoutPrinters) {
        int port = FreePort();
        var storeServer = serverWithoutPrinters ? StartStoreServer(port) : null;
        try {
            SaveServer(port);
            Settings.Printers = new[] { "Каса 1" };
            var form = Open();
            string caption = null;
            // The click blocks inside a modal message box; a Forms timer still ticks on the UI
            // thread during that loop, every 200 ms, so it finds the other open form, records its
            // caption and closes it, letting PerformClick return.
            var closer = new Timer { Interval = 200 };
            closer.Tick += (sender, e) => {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !(f is OptionsForm));
                if (box != null) {
                    caption = box.Text;
                    box.Close();
                }
            };
            closer.Start();
            Find<Button>(form, "buttonGetPrinters").PerformClick();
            closer.Stop();
            Assert.Equal(Properties.Resources.FindPrinters, caption);
            Assert.Equal(new[] { "Каса 1" }, Find<ComboBox>(form, "comboBoxPrinters").Items.Cast<string>());
            Assert.Equal(new[] { "Каса 1" }, Settings.Printers);
            form.Dispose();
        }
        finally {
            // storeServer is null in the case where no server was started.
            storeServer?.Kill();
        }
    }
}

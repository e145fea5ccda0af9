/*
 * Shows the shared KTCommon.Settings values in edit controls and writes them back when OK is
 * clicked. The constructor builds the controls and then fills them from the settings. The printers
 * button fetches a printer list, shows it in the combo box and stores it in the settings, so it is
 * preloaded the next time the form opens. Closing with Cancel writes nothing back.
 */
using System; 
using System.Windows.Forms;
using System.Drawing;
namespace StoreSettings;

public class OptionsForm : Form
{
    KTCommon.v2.DataFetcher dataFetcher = new KTCommon.v2.DataFetcher();
    private System.ComponentModel.IContainer components = null;
    private Label labelServer;
    private TextBox textBoxPort;
    private TextBox textBoxServer;
    private Label labelPort;
    private Button buttonCancel;
    private Button buttonOK;
    private TextBox textBoxPassword;
    private Label labelPassword;
    private TextBox textBoxUserId;
    private Label labelUserId;
    private ComboBox comboBoxPrinters;
    private Button buttonGetPrinters;
    private Label labelSelectedPrinter;
    /// <summary>
    /// InitializeComponent has to run first, because InitializeControls uses the controls it
    /// creates.
    /// </summary>
    internal OptionsForm() : base() {
        InitializeComponent();
        InitializeControls();
    }
    private void InitializeControls() {
        textBoxServer.Text = KTCommon.Settings.Server;
        textBoxPort.Text = KTCommon.Settings.Port;
        textBoxUserId.Text = KTCommon.Settings.UserId;
        textBoxPassword.Text = KTCommon.Settings.Password;
        labelSelectedPrinter.Text = KTCommon.Settings.DefaultPrinter;
        if (KTCommon.Settings.Printers.Length > 0) {
            foreach (string printer in KTCommon.Settings.Printers) { 
                comboBoxPrinters.Items.Add(printer);
            }
        }
        // With no stored default printer, nothing is selected in the combo box.
        if (!string.IsNullOrEmpty(KTCommon.Settings.DefaultPrinter)) {
            comboBoxPrinters.SelectedItem = KTCommon.Settings.DefaultPrinter;
        }
    }
    /// <summary>
    /// The fetch runs synchronously, so the callback runs on the calling thread before this method
    /// returns, and it gets the same array that is returned. A null callback is allowed.
    /// </summary>
    public string[] GetPrinters(Action<string[]> onResultCallback) {
        string uri = new KTCommon.UrlBuilder(new string[] { Properties.Resources.ApiV2CommonPrinter }).ToString();
        var printers = dataFetcher.Get<string[]>(uri);
        if (onResultCallback != null) {
            onResultCallback.Invoke(printers);
        }
        return printers;
    }
    private void buttonOK_Click(object sender, EventArgs e) {
        KTCommon.Settings.Server = textBoxServer.Text;
        KTCommon.Settings.Port = textBoxPort.Text;
        KTCommon.Settings.UserId = textBoxUserId.Text;
        KTCommon.Settings.Password = textBoxPassword.Text;
        // With no selection, the previously stored default printer is kept.
        if (comboBoxPrinters.SelectedItem != null) {
            KTCommon.Settings.DefaultPrinter = (string)comboBoxPrinters.SelectedItem;
        }
        Close();
    }
    private void buttonCancel_Click(object sender, EventArgs e) {
        Close();
    }
    /// <summary>
    /// Text that is not a number throws, and cancelling keeps focus in the box. A number outside 1
    /// to MaxPort, such as 0 or 70000, is replaced by the stored port without cancelling.
    /// </summary>
    private void textBoxPort_Validating(object sender, System.ComponentModel.CancelEventArgs e) {
        try {
            int port = int.Parse(((TextBox)sender).Text);
            if (port <= 0 || port > System.Net.IPEndPoint.MaxPort) {
                ((TextBox)sender).Text = KTCommon.Settings.Port;
            }
        }
        catch (Exception) {
            e.Cancel = true;
        }
    }
    /// <summary>
    /// Only a literal IP address passes, so a host name cancels validation.
    /// </summary>
    private void textBoxServer_Validating(object sender, System.ComponentModel.CancelEventArgs e) {
        try {
            System.Net.IPAddress.Parse(((TextBox)sender).Text);
        }
        catch (Exception) {
            e.Cancel = true;
        }
    }
    private void Options_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
    }
    private void control_KeyDown(object sender, KeyEventArgs e) {
    }
    private void buttonGetPrinters_Click(object sender, EventArgs e) {
        // A null or empty result shows a message and returns, leaving the current list and
        // settings unchanged.
        GetPrinters(delegate (string[] printers) {
            if (printers == null || printers.Length == 0) {
                MessageBox.Show(Properties.Resources.PrintersAreNotFound, Properties.Resources.FindPrinters, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                return;
            }
            comboBoxPrinters.Items.Clear();
            comboBoxPrinters.Focus();
            foreach (string printer in printers) {
                comboBoxPrinters.Items.Add(printer);
            }
            // The stored default is reselected in the new list, and the label is updated only in
            // this case.
            if (!string.IsNullOrEmpty(KTCommon.Settings.DefaultPrinter)) {
                comboBoxPrinters.SelectedItem = KTCommon.Settings.DefaultPrinter;
                labelSelectedPrinter.Text = KTCommon.Settings.DefaultPrinter;
            }
            KTCommon.Settings.Printers = printers;
        });
    }
    private void comboBoxPrinters_SelectedValueChanged(object sender, EventArgs e) {
    }
    /// <summary>
    /// The printers button gets focus when the form loads.
    /// </summary>
    private void OptionsForm_Load(object sender, EventArgs e) {
        buttonGetPrinters.Focus();
    }
    protected override void Dispose(bool disposing) {
        if (disposing && (components != null)) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    private void InitializeComponent() {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsForm));
        this.labelServer = new System.Windows.Forms.Label();
        this.textBoxPassword = new System.Windows.Forms.TextBox();
        this.labelPassword = new System.Windows.Forms.Label();
        this.textBoxUserId = new System.Windows.Forms.TextBox();
        this.labelUserId = new System.Windows.Forms.Label();
        this.textBoxPort = new System.Windows.Forms.TextBox();
        this.textBoxServer = new System.Windows.Forms.TextBox();
        this.labelPort = new System.Windows.Forms.Label();
        this.buttonCancel = new System.Windows.Forms.Button();
        this.buttonOK = new System.Windows.Forms.Button();
        this.comboBoxPrinters = new System.Windows.Forms.ComboBox();
        this.buttonGetPrinters = new System.Windows.Forms.Button();
        this.labelSelectedPrinter = new System.Windows.Forms.Label();
        this.SuspendLayout();
        // 
        // labelServer
        // 
        this.labelServer.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
                    | AnchorStyles.Right)));
        this.labelServer.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
        this.labelServer.Location = new System.Drawing.Point(9, 5);
        this.labelServer.Name = "labelServer";
        this.labelServer.Size = new System.Drawing.Size(545, 18);
        this.labelServer.Text = "Сервер";
        // 
        // textBoxPassword
        // 
        this.textBoxPassword.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
        this.textBoxPassword.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
        this.textBoxPassword.Location = new System.Drawing.Point(485, 71);
        this.textBoxPassword.Name = "textBoxPassword";
        this.textBoxPassword.Size = new System.Drawing.Size(145, 23);
        this.textBoxPassword.TabIndex = 8;
        this.textBoxPassword.Text = "<password>";
        // 
        // labelPassword
        // 
        this.labelPassword.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
        this.labelPassword.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
        this.labelPassword.Location = new System.Drawing.Point(485, 51);
        this.labelPassword.Name = "labelPassword";
        this.labelPassword.Size = new System.Drawing.Size(145, 18);
        this.labelPassword.Text = "Пароль";
        // 
        // textBoxUserId
        // 
        this.textBoxUserId.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
        this.textBoxUserId.Location = new System.Drawing.Point(9, 71);
        this.textBoxUserId.Name = "textBoxUserId";
        this.textBoxUserId.Size = new System.Drawing.Size(145, 23);
        this.textBoxUserId.TabIndex = 7;
        this.textBoxUserId.Text = "operator";
        // 
        // labelUserId
        // 
        this.labelUserId.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
        this.labelUserId.Location = new System.Drawing.Point(9, 51);
        this.labelUserId.Name = "labelUserId";
        this.labelUserId.Size = new System.Drawing.Size(145, 18);
        this.labelUserId.Text = "Логін";
        // 
        // textBoxPort
        // 
        this.textBoxPort.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
        this.textBoxPort.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
        this.textBoxPort.Location = new System.Drawing.Point(560, 26);
        this.textBoxPort.Name = "textBoxPort";
        this.textBoxPort.Size = new System.Drawing.Size(70, 23);
        this.textBoxPort.TabIndex = 2;
        this.textBoxPort.Text = "11000";
        this.textBoxPort.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxPort_Validating);
        // 
        // textBoxServer
        // 
        this.textBoxServer.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
                    | AnchorStyles.Right)));
        this.textBoxServer.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
        this.textBoxServer.Location = new System.Drawing.Point(9, 26);
        this.textBoxServer.Name = "textBoxServer";
        this.textBoxServer.Size = new System.Drawing.Size(544, 23);
        this.textBoxServer.TabIndex = 1;
        this.textBoxServer.Text = "192.168.1.100";
        this.textBoxServer.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxServer_Validating);
        // 
        // labelPort
        // 
        this.labelPort.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
        this.labelPort.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
        this.labelPort.Location = new System.Drawing.Point(560, 5);
        this.labelPort.Name = "labelPort";
        this.labelPort.Size = new System.Drawing.Size(70, 18);
        this.labelPort.Text = "Порт";
        // 
        // buttonCancel
        // 
        this.buttonCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
        this.buttonCancel.BackColor = System.Drawing.Color.Red;
        this.buttonCancel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
        this.buttonCancel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
        this.buttonCancel.Location = new System.Drawing.Point(9, 402);
        this.buttonCancel.Name = "buttonCancel";
        this.buttonCancel.Size = new System.Drawing.Size(145, 50);
        this.buttonCancel.TabIndex = 3;
        this.buttonCancel.Text = "Відмінити";
        this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
        // 
        // buttonOK
        // 
        this.buttonOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
        this.buttonOK.BackColor = System.Drawing.Color.Green;
        this.buttonOK.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
        this.buttonOK.ForeColor = System.Drawing.SystemColors.ControlLightLight;
        this.buttonOK.Location = new System.Drawing.Point(485, 402);
        this.buttonOK.Name = "buttonOK";
        this.buttonOK.Size = new System.Drawing.Size(145, 50);
        this.buttonOK.TabIndex = 3;
        this.buttonOK.Text = "ОК";
        this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
        // 
        // comboBoxPrinters
        // 
        this.comboBoxPrinters.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
                    | AnchorStyles.Right)));
        this.comboBoxPrinters.Location = new System.Drawing.Point(9, 102);
        this.comboBoxPrinters.Name = "comboBoxPrinters";
        this.comboBoxPrinters.Size = new System.Drawing.Size(532, 23);
        this.comboBoxPrinters.TabIndex = 14;
        this.comboBoxPrinters.SelectedValueChanged += new System.EventHandler(this.comboBoxPrinters_SelectedValueChanged);
        // 
        // buttonGetPrinters
        // 
        this.buttonGetPrinters.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
        this.buttonGetPrinters.BackColor = System.Drawing.Color.DodgerBlue;
        this.buttonGetPrinters.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
        this.buttonGetPrinters.ForeColor = System.Drawing.SystemColors.ControlLightLight;
        this.buttonGetPrinters.Location = new System.Drawing.Point(547, 102);
        this.buttonGetPrinters.Name = "buttonGetPrinters";
        this.buttonGetPrinters.Size = new System.Drawing.Size(83, 47);
        this.buttonGetPrinters.TabIndex = 15;
        this.buttonGetPrinters.Text = "Принтери";
        this.buttonGetPrinters.Click += new System.EventHandler(this.buttonGetPrinters_Click);
        // 
        // labelSelectedPrinter
        // 
        this.labelSelectedPrinter.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
                    | AnchorStyles.Right)));
        this.labelSelectedPrinter.BackColor = System.Drawing.SystemColors.ControlLight;
        this.labelSelectedPrinter.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
        this.labelSelectedPrinter.ForeColor = System.Drawing.Color.Maroon;
        this.labelSelectedPrinter.Location = new System.Drawing.Point(9, 129);
        this.labelSelectedPrinter.Name = "labelSelectedPrinter";
        this.labelSelectedPrinter.Size = new System.Drawing.Size(532, 20);
        // 
        // OptionsForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.AutoScroll = true;
        this.ClientSize = new System.Drawing.Size(638, 455);
        this.Controls.Add(this.labelSelectedPrinter);
        this.Controls.Add(this.buttonGetPrinters);
        this.Controls.Add(this.comboBoxPrinters);
        this.Controls.Add(this.textBoxPassword);
        this.Controls.Add(this.buttonCancel);
        this.Controls.Add(this.labelPassword);
        this.Controls.Add(this.textBoxUserId);
        this.Controls.Add(this.buttonOK);
        this.Controls.Add(this.labelUserId);
        this.Controls.Add(this.labelPort);
        this.Controls.Add(this.labelServer);
        this.Controls.Add(this.textBoxServer);
        this.Controls.Add(this.textBoxPort);
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "OptionsForm";
        this.Text = "Опції";
        this.TopMost = true;
        this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
        this.Closing += new System.ComponentModel.CancelEventHandler(this.Options_Closing);
        this.Load += new System.EventHandler(this.OptionsForm_Load);
        this.ResumeLayout(false);

    }
}

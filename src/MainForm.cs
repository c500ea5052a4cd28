using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace AwesomeClip {
    /// <summary>
    /// 画面には出さず、タスクトレイのアイコンとそのメニュー、クリップボードの監視を受け持つ。
    /// </summary>
    public class MainForm : Form {
        public SettingData settingData;
        public HistoryManager historyManager;

        private IContainer components = new Container();
        private NotifyIcon notifyIcon;
        internal ContextMenuStrip menu;
        private Timer clipboardTimer;

        //前回見たクリップボードの内容
        private string clipboardSign;

        public MainForm() {
            settingData = loadSettingData();
            Directory.CreateDirectory(settingData.SettingPath);
            historyManager = new HistoryManager(this);
            InitializeComponent();
            clipboardTimer.Start();
        }

        //プログラムの横に setting.xml があれば読み込む
        private SettingData loadSettingData() {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "setting.xml");
            if (!File.Exists(path)) {
                return new SettingData();
            }
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read)) {
                return (SettingData)new XmlSerializer(typeof(SettingData)).Deserialize(stream);
            }
        }

        public SettingData getSettingData() {
            return settingData;
        }

        //メインフォームは表示しない
        private void MainForm_Shown(object sender, EventArgs e) {
            this.Hide();
        }

        //右クリックで履歴、左クリックで定型文のメニューを作り直して表示
        private void notifyIcon_MouseClick(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Right) {
                historyManager.makeList(ref menu, this);
            } else if (e.Button == MouseButtons.Left) {
                historyManager.makeSnippetList(ref menu, this);
            } else {
                return;
            }
            menu.Show(Cursor.Position);
        }

        //クリップボードの内容が変わったら履歴に追加する
        internal void clipboardTimer_Tick(object sender, EventArgs e) {
            try {
                string sign = getClipboardSign();
                if (sign == clipboardSign) {
                    return;
                }
                clipboardSign = sign;
                historyManager.Add(historyManager.AddClipboardObject());
            } catch (Exception) {
                //Mono では他のプログラムが画像を置いている間は読み取りが例外になるので、この回は見送る
            }
        }

        //内容の比較用に、テキストはそのまま、画像はハッシュにする
        private string getClipboardSign() {
            if (Clipboard.ContainsText()) {
                return Clipboard.GetText();
            }
            Image image = Clipboard.GetImage();
            if (image == null) {
                return "";
            }
            using (MemoryStream stream = new MemoryStream()) {
                image.Save(stream, ImageFormat.Png);
                return Convert.ToBase64String(MD5.Create().ComputeHash(stream.ToArray()));
            }
        }

        public bool isSearching() {
            return false;
        }

        public string getFilterTitle() {
            return "";
        }

        public bool isShowObject(HistoryData historyData) {
            return true;
        }

        public void pasteAction(HistoryData historyData) {
        }

        public void textClick(object sender, EventArgs e) {
        }

        public void MenuItem_MouseDown(object sender, MouseEventArgs e) {
        }

        public void FolderItem_MouseDown(object sender, MouseEventArgs e) {
        }

        public void SearchClearItem(object sender, EventArgs e) {
        }

        //終了（すべて保存してから）
        private void exitItem_Click(object sender, EventArgs e) {
            historyManager.allStore();
            notifyIcon.Visible = false;
            Application.Exit();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.menu = new ContextMenuStrip(this.components);
            this.notifyIcon = new NotifyIcon(this.components);
            this.clipboardTimer = new Timer(this.components);
            //
            // menu
            //
            this.menu.Items.Add(new FixStripSeparator());
            this.menu.Items.Add("終了", null, new EventHandler(this.exitItem_Click));
            //
            // notifyIcon
            //
            this.notifyIcon.Icon = (Icon)new ComponentResourceManager(typeof(SnippetEdit)).GetObject("$this.Icon");
            this.notifyIcon.Text = "クリップボード履歴";
            this.notifyIcon.Visible = true;
            this.notifyIcon.MouseClick += new MouseEventHandler(this.notifyIcon_MouseClick);
            //
            // clipboardTimer
            //
            this.clipboardTimer.Interval = 500;
            this.clipboardTimer.Tick += new EventHandler(this.clipboardTimer_Tick);
            //
            // MainForm
            //
            this.Name = "MainForm";
            this.ShowInTaskbar = false;
            this.WindowState = FormWindowState.Minimized;
            this.Shown += new EventHandler(this.MainForm_Shown);
            this.Text = "クリップボード履歴";
        }
    }
}

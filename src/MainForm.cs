/*
 * Runs as a hidden form that owns the tray icon, its context menu and a half-second timer that
 * polls the clipboard. The constructor loads settings, creates the storage folder, builds the
 * HistoryManager and the components, and only then starts the timer. Each tick compares a
 * text-or-hash signature of the clipboard with the previous one and passes new content to the
 * manager. Clicking the icon has the manager rebuild the menu; the public handlers take a
 * TextMenuItem sender and act on the entry it points to. searchWord is shared state that
 * isSearching, getFilterTitle and isShowObject expose while menus are built.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.VisualBasic;

namespace AwesomeClip {
    /// <summary>
    /// 画面には出さず、タスクトレイのアイコンとそのメニュー、クリップボードの監視を受け持つ。
    /// </summary>
    public class MainForm : Form {
        /// <summary>
        /// Tests reassign SettingPath and replace historyManager after construction.
        /// </summary>
        public SettingData settingData;
        public HistoryManager historyManager;

        /// <summary>
        /// Owns the menu, icon and timer, so disposing it in Dispose releases all three.
        /// </summary>
        private IContainer components = new Container();
        private NotifyIcon notifyIcon;
        /// <summary>
        /// Passed by ref to makeList and makeSnippetList, so the manager may assign a new strip;
        /// don't hold on to an old reference across a rebuild.
        /// </summary>
        internal ContextMenuStrip menu;
        private Timer clipboardTimer;

        //前回見たクリップボードの内容
        private string clipboardSign;

        //検索語（空なら検索なし）
        private string searchWord = "";

        public MainForm() {
            settingData = loadSettingData();
            // Does nothing if the folder already exists.
            Directory.CreateDirectory(settingData.SettingPath);
            historyManager = new HistoryManager(this);
            InitializeComponent();
            // Starting last means no tick runs before the manager exists. clipboardSign starts
            // null, so the first tick always passes the comparison and records whatever is on the
            // clipboard.
            clipboardTimer.Start();
        }

        //プログラムの横に setting.xml があれば読み込む
        private SettingData loadSettingData() {
            // Looks next to the executable, not in the working directory. A malformed file makes
            // Deserialize throw out of the constructor.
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
            // The form starts minimized and off the taskbar; hiding it on the first Shown leaves
            // only the tray icon.
            this.Hide();
        }

        //右クリックで履歴、左クリックで定型文のメニューを作り直して表示
        private void notifyIcon_MouseClick(object sender, MouseEventArgs e) {
            // Closes any menu still open from an earlier click before it is rebuilt; a middle
            // click leaves it closed.
            menu.Close();
            if (e.Button == MouseButtons.Right) {
                historyManager.makeList(ref menu, this);
            } else if (e.Button == MouseButtons.Left) {
                historyManager.makeSnippetList(ref menu, this);
            } else {
                return;
            }
            // Opens at the pointer, not at the icon.
            menu.Show(Cursor.Position);
        }

        //クリップボードの内容が変わったら履歴に追加する
        internal void clipboardTimer_Tick(object sender, EventArgs e) {
            try {
                string sign = getClipboardSign();
                if (sign == clipboardSign) {
                    return;
                }
                // Stored before Add runs, so if Add throws, the same content is not retried on
                // later ticks. pasteAction rewrites the clipboard, so a pasted entry comes back
                // here as new content unless it matches the last signature.
                clipboardSign = sign;
                historyManager.Add(historyManager.AddClipboardObject());
            } catch (Exception) {
                //Mono では他のプログラムが画像を置いている間は読み取りが例外になるので、この回は見送る
            }
        }

        //内容の比較用に、テキストはそのまま、画像はハッシュにする
        private string getClipboardSign() {
            // Text wins when both text and an image are present, so only the text is compared.
            if (Clipboard.ContainsText()) {
                return Clipboard.GetText();
            }
            Image image = Clipboard.GetImage();
            if (image == null) {
                // Content that is neither text nor an image always signs as "", so a change from
                // one such content to another is not detected.
                return "";
            }
            using (MemoryStream stream = new MemoryStream()) {
                image.Save(stream, ImageFormat.Png);
                // Hashing the PNG bytes gives equal images the same short signature, so copying
                // the same picture twice is skipped.
                return Convert.ToBase64String(MD5.Create().ComputeHash(stream.ToArray()));
            }
        }

        public bool isSearching() {
            return searchWord != "";
        }

        public string getFilterTitle() {
            // For example, a search for "apple" gives the title "検索: apple".
            return isSearching() ? "検索: " + searchWord : "";
        }

        //検索中はラベルか本文に検索語を含むものだけ表示
        public bool isShowObject(HistoryData historyData) {
            // Contains is ordinal and case-sensitive, so "apple" matches "apple pie" but not
            // "Apple".
            return historyData.Label.Contains(searchWord) || historyData.Text.Contains(searchWord);
        }

        //履歴の全形式をクリップボードへ戻して貼り付ける
        public void pasteAction(HistoryData historyData) {
            // Every stored format goes back, not only text, so the target program can pick its
            // preferred one.
            DataObject dataObject = new DataObject();
            foreach (var data in historyData.Object) {
                dataObject.SetData(data.Key, data.Value);
            }
            // copy=true keeps the data on the clipboard after this program exits.
            Clipboard.SetDataObject(dataObject, true);
            // Pastes into whichever window has focus when SendWait runs.
            SendKeys.SendWait("^v");
        }

        //履歴・定型文は貼り付け、操作記録はキー操作を再生
        public void textClick(object sender, EventArgs e) {
            TextMenuItem item = (TextMenuItem)sender;
            // Macros replay their keys and never touch the clipboard; other sources are resolved
            // by the manager from the item's indexes.
            if (item.TargetSource == "macro") {
                SendKeys.SendWait(historyManager.getMacroByIndex(item.TargetIndex).Keys);
            } else {
                pasteAction(historyManager.getObjectByIndex(item));
            }
        }

        //右クリック：履歴は定型文登録、定型文は編集、操作記録は削除
        public void MenuItem_MouseDown(object sender, MouseEventArgs e) {
            // Left clicks are handled by textClick through the item's click event.
            if (e.Button != MouseButtons.Right) {
                return;
            }
            TextMenuItem item = (TextMenuItem)sender;
            if (item.TargetSource == "macro") {
                if (confirm("操作記録を削除しますか？")) {
                    historyManager.DeleteMacro(item.TargetIndex);
                }
                return;
            }
            SnippetEdit snippetEdit = new SnippetEdit();
            snippetEdit.Owner = this;
            snippetEdit.TargetIndex = item.TargetIndex;
            // An empty source marks a history entry. The editor gets a clone, so editing never
            // changes the history entry itself.
            if (item.TargetSource == "") {
                snippetEdit.Mode = "";
                snippetEdit.StoreData = historyManager.getObjectByIndex(item).Clone();
            } else {
                snippetEdit.Mode = "edit";
                // Snippets are edited in place, and the folder index tells the editor where the
                // entry currently sits.
                snippetEdit.StoreData = historyManager.getObjectByIndex(item);
                snippetEdit.TargetFolderIndex = item.TargetFolderIndex;
            }
            snippetEdit.Show();
        }

        //右クリック：フォルダ名の変更、空にすると削除
        public void FolderItem_MouseDown(object sender, MouseEventArgs e) {
            if (e.Button != MouseButtons.Right) {
                return;
            }
            TextMenuItem item = (TextMenuItem)sender;
            FolderData folderData = historyManager.getFolderByIndex(item.TargetIndex);
            // InputBox returns "" on cancel as well, so cancelling also leads to the delete
            // confirmation.
            string folderName = Interaction.InputBox("フォルダ名（空にすると削除）", "フォルダ編集", folderData.Label);
            if (folderName == "") {
                if (confirm("フォルダを削除しますか？")) {
                    historyManager.DeleteFolder(item.TargetIndex);
                }
            } else if (folderName != folderData.Label) {
                // The label is changed in place, then UpdateFolder is called; an unchanged name
                // does nothing.
                folderData.Label = folderName;
                historyManager.UpdateFolder();
            }
        }

        public void SearchClearItem(object sender, EventArgs e) {
            // Only resets the word; the menu shows the full list at its next rebuild.
            searchWord = "";
        }

        private void searchItem_Click(object sender, EventArgs e) {
            // Pre-filled with the current word; cancelling returns "", which turns the search off.
            searchWord = Interaction.InputBox("検索する文字を入力してください", "検索", searchWord);
        }

        private void sliderItem_Click(object sender, EventArgs e) {
            ImageSlider imageSlider = new ImageSlider();
            imageSlider.Owner = this;
            imageSlider.Show();
        }

        //はい／いいえで確認（既定はいいえ）
        private bool confirm(string message) {
            DialogResult result = MessageBox.Show(
                message,
                "",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Exclamation,
                MessageBoxDefaultButton.Button2);
            // Button2 makes No the default, so pressing Enter declines.
            return result == DialogResult.Yes;
        }

        //ファイルを選ばせてから読み書きする
        private void fileAction(FileDialog dialog, Action<string> action) {
            if (dialog.ShowDialog() == DialogResult.OK) {
                // The action runs only on OK; cancelling leaves files and lists untouched.
                action(dialog.FileName);
            }
        }

        private void snippetImportItem_Click(object sender, EventArgs e) {
            fileAction(new OpenFileDialog(), historyManager.snippetImport);
        }

        private void snippetExportItem_Click(object sender, EventArgs e) {
            fileAction(new SaveFileDialog(), historyManager.snippetSave);
        }

        private void macroImportItem_Click(object sender, EventArgs e) {
            fileAction(new OpenFileDialog(), historyManager.macroImport);
        }

        private void macroExportItem_Click(object sender, EventArgs e) {
            fileAction(new SaveFileDialog(), historyManager.macroSave);
        }

        private void historyClearItem_Click(object sender, EventArgs e) {
            if (confirm("履歴をクリアしますか？")) {
                historyManager.Clear();
            }
        }

        private void snippetClearItem_Click(object sender, EventArgs e) {
            if (confirm("定型文をクリアしますか？")) {
                historyManager.SnippetClear();
            }
        }

        //終了（すべて保存してから）
        private void exitItem_Click(object sender, EventArgs e) {
            // Saves everything first, then hides the icon so it doesn't linger in the tray after
            // exit.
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

        /// <summary>
        /// The FixStripSeparator goes first, above the fixed commands; rebuilt entries appear above
        /// it, and "終了" stays last. The icon comes from SnippetEdit's resources, and the timer
        /// polls every 500 ms.
        /// </summary>
        private void InitializeComponent() {
            this.menu = new ContextMenuStrip(this.components);
            this.notifyIcon = new NotifyIcon(this.components);
            this.clipboardTimer = new Timer(this.components);
            //
            // menu
            //
            this.menu.Items.Add(new FixStripSeparator());
            this.menu.Items.Add("検索", null, new EventHandler(this.searchItem_Click));
            this.menu.Items.Add("スライダー表示", null, new EventHandler(this.sliderItem_Click));
            this.menu.Items.Add("定型文インポート", null, new EventHandler(this.snippetImportItem_Click));
            this.menu.Items.Add("定型文エクスポート", null, new EventHandler(this.snippetExportItem_Click));
            this.menu.Items.Add("操作記録インポート", null, new EventHandler(this.macroImportItem_Click));
            this.menu.Items.Add("操作記録エクスポート", null, new EventHandler(this.macroExportItem_Click));
            this.menu.Items.Add("履歴クリア", null, new EventHandler(this.historyClearItem_Click));
            this.menu.Items.Add("定型文クリア", null, new EventHandler(this.snippetClearItem_Click));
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

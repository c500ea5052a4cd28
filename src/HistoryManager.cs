/*
 * Keeps three persisted lists (clipboard history, snippets with folders, and macros) and turns
 * them into context-menu items. New clipboard contents are read format by format into a
 * dictionary, wrapped in a HistoryData, placed at the front of historyList and trimmed to the
 * configured maximum. History writes go through a 5-second timer, so several changes close
 * together produce one file write. Snippet and macro changes are saved straight away. Menu
 * builders first remove the items above the first FixStripSeparator, then insert new items at the
 * top. Each item carries the list index and source that getObjectByIndex uses later to find the
 * stored object.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Media;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;

namespace AwesomeClip {
    public class HistoryManager {
        private MainForm mainform = null;
        /// <summary>
        /// Holds HistoryData entries with the newest at index 0; menu items store indexes into this
        /// list, so those indexes shift whenever an entry is inserted or removed.
        /// </summary>
        public List<object> historyList = new List<object>();
        /// <summary>
        /// Mixes FolderData and HistoryData entries. sortSnippetList puts the folders first, and
        /// the menu builders and getLastFolderIndex depend on that order.
        /// </summary>
        public List<object> snippetList = new List<object>();
        public List<object> macroList = new List<object>();
        /// <summary>
        /// Twenty key labels, used as prefixes for the first root-level history items; items after
        /// the twentieth get no prefix.
        /// </summary>
        private string[] pasteShortCutKey = { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0", "Q", "W", "E", "R", "T", "Y", "U", "I", "O", "P" };
        /// <summary>
        /// These relative defaults are replaced by makePath in the constructor with paths under
        /// settingData.SettingPath.
        /// </summary>
        public string snippetPath = @"history\snippet.bin";
        public string historyPath = @"history\history.bin";
        public string macroPath = @"history\macro.bin";

        SettingData settingData = new SettingData();
        /// <summary>
        /// Windows Forms timer used to delay history saves; it fires on the UI thread, so the save
        /// runs alongside menu and clipboard code rather than concurrently with it.
        /// </summary>
        private Timer historyStoreTimer = new Timer();

        /// <summary>
        /// Clipboard formats copied into each history entry, checked in this order; any format not
        /// listed here is not kept.
        /// </summary>
        public string[] addTargetFormat = {
            "Text",
            "UnicodeText",
            "HTML Format",
            "Rich Text Format",
            "PNG",
            "Bitmap",
            "GIF",
            "XML Spreadsheet",
            "Csv",
            "Art::GVML ClipFormat",
            "Art::Text ClipFormat",
        };

        /// <summary>
        /// Text-like formats removed from an entry when the copy is treated as a plain picture, so
        /// pasting it gives the image and not its text.
        /// </summary>
        public string[] deleteTextFormat= {
            "Text",
            "UnicodeText",
            "HTML Format",
            "Rich Text Format",
            "Csv",
        };

        /// <summary>
        /// settingData must be taken from the form before makePath runs, because the file paths are
        /// built from its SettingPath.
        /// </summary>
        public HistoryManager(MainForm mainForm) {
            mainform = mainForm;
            settingData = mainform.settingData;
            makePath();
            historyList = (List<object>)FileManager.getHistoryFromFile(historyPath);
            snippetList = (List<object>)FileManager.getHistoryFromFile(snippetPath);
            macroLoad();
            // The timer is set up here but not started; historyStore starts it the first time
            // history changes.
            historyStoreTimer.Interval = 5000;
            historyStoreTimer.Tick += new System.EventHandler(this.HistoryStoreTimer_Tick);
        }

        /// <summary>
        /// Stopping the timer before saving makes each tick a single save; the next history change
        /// starts a new 5-second wait.
        /// </summary>
        private void HistoryStoreTimer_Tick(object sender, EventArgs e) {
            historyStoreTimer.Stop();
            historySave(historyPath);
        }

        private void makePath() {
            snippetPath = Path.Combine(settingData.SettingPath, "snippet.bin");
            historyPath = Path.Combine(settingData.SettingPath, "history.bin");
            macroPath = Path.Combine(settingData.SettingPath, "macro.bin");
        }

        /// <summary>
        /// Looks for an entry with exactly the same Text and removes it, so a repeated copy moves
        /// to the top instead of appearing twice. If several entries match, only the last one found
        /// (the oldest) is removed.
        /// </summary>
        public void DuplicateDelete(string text){
            var deleteIndex = 0;
            var deleteFlag = false;
            foreach (var data in historyList.Select((obj, index) => new { obj, index })) {
                var historyData = (HistoryData)data.obj;
                if (text == historyData.Text) {
                    deleteFlag = true;
                    deleteIndex = data.index;
                }
            }
            if (deleteFlag){
                historyList.RemoveAt(deleteIndex);
            }
        }



        //コピースクリプトの実行
        public Dictionary<string, object> AddClipboardObject() {
            // Takes a snapshot of the clipboard; when nothing is available an empty dictionary is
            // returned, and Add ignores it.
            IDataObject obj = Clipboard.GetDataObject();
            Dictionary<string, object> objectDict = new Dictionary<string, object>();
            if (obj != null) {
                setDataObjByDataFormats(ref objectDict, obj);
            }
            return objectDict;
        }


        //履歴格納用のデータへコピー
        public void setDataObjByDataFormats(ref Dictionary<string, object> objectDict, IDataObject data) {
            // Each format is added at most once because the names in addTargetFormat are distinct,
            // so Dictionary.Add does not meet a repeated key here.
            foreach (var targetFormat in addTargetFormat) {
                if (data.GetDataPresent(targetFormat)) {
                    dynamic targetData = data.GetData(targetFormat);
                    if (targetData != null) {
                        if (targetFormat == "HTML Format") {
                            // HTML is read as the raw stream of bytes and stored as a UTF-8
                            // string, not as the object that GetData returns.
                            byte[] binary = ((MemoryStream)data.GetData("Html Format")).ToArray();
                            objectDict.Add(targetFormat, Encoding.UTF8.GetString(binary));
                        } else {
                            objectDict.Add(targetFormat, targetData);
                        }
                    }
                }
            }
        }

        //履歴部分オブジェクト格納用ライブラリ
        public void Add(Dictionary<string, object> objectDict) {
            // An empty dictionary means no supported format was on the clipboard, so no entry is
            // created and no save is scheduled.
            if (objectDict.Count == 0) {
                return;
            }

            try {
                //テキスト形式の場合はラベルとなるテキスト情報を格納しておく
                var text = "図形/画像";
                if (Clipboard.ContainsText()) {
                    text = Clipboard.GetText();
                    if (text != "") {
                        DuplicateDelete(text);
                    }
                }

                // The entry keeps a reference to objectDict itself, so the format removals below
                // also change what is stored in the entry.
                var historyData = new HistoryData("text", text, objectDict);

                historyData.Text = text;


                //サムネイルを生成しておく
                if (Clipboard.GetImage() != null) {
                    historyData.Thumbnail = Clipboard.GetImage();
                    // Spreadsheet and Office drawing copies also put an image on the clipboard.
                    // For those, the text label and text formats are kept; otherwise the entry is
                    // labelled as a picture and its text formats are dropped.
                    if (!objectDict.ContainsKey("XML Spreadsheet") && !objectDict.ContainsKey("Art::GVML ClipFormat") && !objectDict.ContainsKey("Art::Text ClipFormat")) {
                        historyData.Label = "図形/画像";
                        foreach (var deleteText in deleteTextFormat) {
                            if (objectDict.ContainsKey(deleteText)) {
                                objectDict.Remove(deleteText);
                            }
                        }
                    }
                }

                HistoryAdd(historyData);
            } catch {
                // Any clipboard or storage error is caught and only logged, so a failed capture
                // leaves the history unchanged.
                Console.WriteLine("add error");
            }
        }

        //履歴情報を追加しておくやーつ
        public void HistoryAdd(HistoryData historyData) {
            // Once the list is full, it is cut to HistoryMax-1 entries before the insert. Example:
            // HistoryMax 3 and 5 entries gives RemoveRange(2, 3), which leaves 2, and the insert
            // brings the count back to 3.
            var historyMax = settingData.HistoryMax;

            if (historyMax > historyList.Count) {
                historyList.Insert(0, historyData);
            } else {
                historyList.RemoveRange(historyMax - 1, historyList.Count - historyMax + 1);
                historyList.Insert(0, historyData);
            }
            // Schedules a delayed save instead of writing now; allStore is the path that saves
            // immediately.
            historyStore();
        }

        //履歴の部分削除
        public bool RemoveAt(int index) {
            // Returns true when the list is now empty, so the caller can react to an empty
            // history; the save is delayed like other history changes.
            historyList.RemoveAt(index);
            historyStore();
            return historyList.Count == 0;
        }

        //定型文追加
        public void AddSnippet(HistoryData historyData, Int32 targetFolderIndex) {
            // A folder index of -1 means top level; any other value must point to a FolderData in
            // snippetList, or the cast fails.
            if (targetFolderIndex == -1) {
                snippetList.Add(historyData);
            } else {
                ((FolderData)snippetList[targetFolderIndex]).Items.Add(historyData);
            }
            snippetStore();
        }

        //定型文更新
        public void UpdateSnippet() {
            snippetStore();
        }

        public void DeleteSnippetInFolder(Int32 deleteFolderTarget, Int32 deleteTargetIndex) {
            if (deleteFolderTarget == -1) {
                DeleteSnippet(deleteTargetIndex);
            } else {
                ((FolderData)snippetList[deleteFolderTarget]).Items.RemoveAt(deleteTargetIndex);
            }
            snippetStore();
        }

        //定型文削除
        public void DeleteSnippet(int targetIndex) {
            snippetList.RemoveAt(targetIndex);
            snippetStore();
        }

        //フォルダ追加
        public int AddFolder(FolderData folderData) {
            snippetList.Add(folderData);
            sortSnippetList();
            snippetStore();
            return getLastFolderIndex();
        }

        /// <summary>
        /// Counts folders by type name and returns count-1. Example: three folders after sorting
        /// gives 2, the index of the last folder, because sorted folders fill the front of the
        /// list.
        /// </summary>
        private int getLastFolderIndex() {
            var count = 0;
            foreach (var obj in snippetList) {
                if (obj.ToString() == "AwesomeClip.FolderData") {
                    count += 1;
                }
            }
            return count-1;
        }

        //フォルダ更新
        public void UpdateFolder() {
            snippetStore();
        }

        //フォルダ削除
        public void DeleteFolder(int targetIndex) {
            snippetList.RemoveAt(targetIndex);
            snippetStore();
        }



        /// <summary>
        /// Reloads settings and rebuilds the paths before writing, so a changed settings folder
        /// takes effect; history is written directly here, not through the timer.
        /// </summary>
        public void allStore() {
            settingData = mainform.settingData;
            makePath();
            snippetStore();
            historySave(historyPath);
            macroStore();
        }

        private void snippetStore() {
            snippetSave(snippetPath);
        }

        public void snippetSave(string path) {
            FileManager.setHistoryToFile(snippetList, path);
        }

        /// <summary>
        /// Replaces the whole snippet list with the imported file and saves it to the normal
        /// snippet path, so earlier snippets are overwritten on disk.
        /// </summary>
        public void snippetImport(string path) {
            snippetList = (List<object>)FileManager.getHistoryFromFile(path);
            snippetStore();
        }



        //履歴情報をファイルへ保存
        private void historyStore() {
            // Starting the timer only when it is idle keeps the first 5-second deadline, so
            // changes made during the wait are included in that single save.
            if(!historyStoreTimer.Enabled){
                historyStoreTimer.Start();
            }
        }

        public void historySave(string path) {
            FileManager.setHistoryToFile(historyList, path);
        }












        public void macroStore() {
            macroSave(macroPath);
        }

        public void macroSave(string path) {
            FileManager.setHistoryToFile(macroList, path);
        }

        public void macroLoad() {
            macroList = (List<object>)FileManager.getHistoryFromFile(macroPath);
        }

        /// <summary>
        /// Like snippetImport, replaces every macro and then writes the result to macroPath.
        /// </summary>
        public void macroImport(string path) {
            macroList = (List<object>)FileManager.getHistoryFromFile(path);
            macroStore();
        }

        public void DeleteMacro(int targetIndex) {
            macroList.RemoveAt(targetIndex);
            macroStore();
        }


        /**
         * 履歴全体削除
         */
        public void Clear() {
            // Replaces the list with a new one instead of clearing it, so code still holding the
            // old list reference no longer sees history changes.
            historyList = new List<object>();
            historyStore();
        }

        /**
         * 定型文全体削除
         */
        public void SnippetClear() {
            // Like Clear, assigns a new list, and saves it immediately rather than through the
            // timer.
            snippetList = new List<object>();
            snippetStore();
        }

        /**
         * セパレータ以降の削除
         */
        public void deleteForSeparator(ref ContextMenuStrip menu, MainForm mainForm) {
            // Counts the menu items before the first FixStripSeparator. If there is none, every
            // item is counted and the whole menu is emptied.
            Int32 count = 0;
            foreach (var item in menu.Items) {
                if (item.GetType().ToString() == "AwesomeClip.FixStripSeparator") {
                    break;
                }
                count += 1;
            }

            // The condition increments i before comparing, so the body runs exactly count times,
            // each time removing the current first item.
            for (int i = 0; i++ < count;) {
                menu.Items.RemoveAt(0);
            }
        }

        /**
         * 文字数制限を迎えてる場合は切り落とす
         */
        public string labelTrim(string label) {
            // Null or empty labels become an empty string before settingData is read.
            if (label == null || label == "") {
                return "";
            }
            var defaultLetterMax = settingData.MenuLetterMax;
            // Line breaks are removed before truncating, so the limit counts visible characters.
            // Example: "ab\r\ncd" with MenuLetterMax 3 becomes "abcd" and then "abc".
            label = label.Replace("\r", "").Replace("\n", "");
            if (label != null && label.Length > defaultLetterMax) {
                label = label.Substring(0, defaultLetterMax);
            }
            return label;
        }

        /**
         * 履歴リストをメニュー形式にして返す
         */
        public void makeList(ref ContextMenuStrip menu, MainForm mainForm) {
            // Items are gathered in tempList first and inserted at the end, so the items from the
            // separator down stay in place under the new ones.
            deleteForSeparator(ref menu, mainForm);
            List<object> tempList = new List<object>();

            ToolStripMenuItem rootItem = new ToolStripMenuItem();
            var filterTitle = mainForm.getFilterTitle();

            //絞り込みの場合はタイトルを表示
            if (filterTitle != "") {
                ToolStripMenuItem filterTitleItem = new ToolStripMenuItem(filterTitle);
                filterTitleItem.Enabled = false;
                tempList.Add(filterTitleItem);
            }


            // showCount counts only entries that pass the filter, while data.index is the position
            // in historyList; prefixes and the MenuShowMax limit use showCount, and submenu titles
            // use data.index.
            var showCount = 0;
            foreach (var data in historyList.Select((obj, index) => new { obj, index })) {
                if (showCount > settingData.MenuShowMax - 1) {
                    break;
                }
                var historyData = (HistoryData)data.obj;
                if (mainForm.isShowObject(historyData)) {
                    TextMenuItem addItem = new TextMenuItem();
                    if (showCount < settingData.MenuRootShow) {
                        // Root items get a key prefix from pasteShortCutKey. Example: the eleventh
                        // shown item (showCount 10) reads "Q: label"; from the twenty-first on,
                        // the label has only a leading space.
                        if (showCount < pasteShortCutKey.Length) {
                            addItem.Text = string.Format("{0}: {1}", pasteShortCutKey[showCount], labelTrim(historyData.Label));
                        } else {
                            addItem.Text = " " + labelTrim(historyData.Label);
                        }
                    } else {
                        addItem.Text = labelTrim(historyData.Label);
                    }
                    if (historyData.Thumbnail != null && !settingData.NotShowIconInMenu) {
                        addItem.Image = historyData.Thumbnail;
                    }
                    // TargetIndex is the position in historyList, not in the menu, so a click
                    // still finds the right entry when filtering hides items.
                    addItem.TargetIndex = data.index;
                    addItem.Click += new EventHandler(mainForm.textClick);
                    addItem.MouseDown += new MouseEventHandler(mainForm.MenuItem_MouseDown);


                    if (showCount < settingData.MenuRootShow) {
                        tempList.Add(addItem);
                    } else {
                        // Entries past the root section go into submenus of ten. A new submenu
                        // starts when index%10 equals MenuRootShow%10. Example: with MenuRootShow
                        // 5, groups start at indexes 5, 15, 25 and are titled " 6 - 15" and so on.
                        // If the entry at a start index is hidden, the group keeps filling.
                        if (data.index % 10 - settingData.MenuRootShow % 10 == 0) {
                            if (rootItem.DropDownItems.Count > 0) {
                                tempList.Add(rootItem);
                            }
                            rootItem = new ToolStripMenuItem();
                            rootItem.Text = " " + (data.index + 1) + " - " + (data.index + 10);
                        }
                        rootItem.DropDownItems.Add(addItem);
                    }
                    showCount += 1;
                }
            }
            // The last submenu is only added after the loop, because within the loop a submenu is
            // added only when the next one starts.
            if (rootItem.DropDownItems.Count > 0) {
                tempList.Add(rootItem);
            }

            // The empty-history placeholder depends on the whole list, not on what the filter
            // showed, so a filter that matches nothing adds no placeholder.
            if (historyList.Count == 0) {
                tempList.Add(new ToolStripMenuItem("履歴なし"));
            }

            //絞り込み表示の場合は定型文も含める
            if (mainForm.isSearching()) {
                makeSnippetFlatMenuList(ref mainForm ,ref tempList);
            } else {

                //定型文のメニュー表示
                if (settingData.SnippetShowInMenu) {
                    ToolStripMenuItem snippetItem = new ToolStripMenuItem();
                    snippetItem.Text = "定型文";
                    foreach (ToolStripMenuItem item in makeSnippetMenuList(ref mainForm)) {
                        snippetItem.DropDownItems.Add(item);
                    }
                    // Each submenu and its separator are added only when it has items, so an empty
                    // snippet or macro list leaves no blank entry.
                    if (snippetItem.DropDownItems.Count > 0) {
                        tempList.Add(new ToolStripSeparator());
                        tempList.Add(snippetItem);
                    }
                }


                //操作記録のメニュー表示
                if (settingData.MacroShowInMenu) {
                    ToolStripMenuItem macroItem = new ToolStripMenuItem();
                    macroItem.Text = "操作記録";
                    foreach (ToolStripMenuItem item in makeMacroMenuList(ref mainForm)) {
                        macroItem.DropDownItems.Add(item);
                    }
                    if (macroItem.DropDownItems.Count > 0) {
                        tempList.Add(new ToolStripSeparator());
                        tempList.Add(macroItem);
                    }
                }
            }

            //絞り込み・検索解除項目
            if (filterTitle != "") {
                ToolStripMenuItem clearItem = new ToolStripMenuItem("※検索・絞り込み解除");
                clearItem.Click += new EventHandler(mainForm.SearchClearItem);
                tempList.Add(clearItem);
            }
            
            
            // Each item is inserted at its tempList index, so together they take positions 0 to
            // n-1 in the order built above.
            foreach (var tempMenu in tempList.Select((obj, index) => new { obj, index })) {
                //追加項目
                if (tempMenu.obj.GetType().ToString() == "System.Windows.Forms.ToolStripSeparator") {
                    menu.Items.Insert(tempMenu.index, (ToolStripSeparator)tempMenu.obj);
                } else {
                    menu.Items.Insert(tempMenu.index, (ToolStripMenuItem)tempMenu.obj);
                }
            }
        }

        /**
         * 定型文のメニュー表示
         */
        public void makeSnippetList(ref ContextMenuStrip menu, MainForm mainForm) {
            deleteForSeparator(ref menu, mainForm);
            //「定型文」の階層は最低表示させる必要あり

            var snippetItemList = makeSnippetMenuList(ref mainForm, true);
            foreach (var item in snippetItemList.Select((obj, index) => new { obj, index })) {
                menu.Items.Insert(item.index, item.obj);
            }
        }

        /**
         * 予め定型文メニュー用のリストを作っておく
         */
        private List<ToolStripMenuItem> makeSnippetMenuList(ref MainForm mainForm, bool labelShow=false) {
            List<ToolStripMenuItem> tempMenuList = new List<ToolStripMenuItem>();

            if (labelShow) {
                ToolStripMenuItem snippetLabelItem = new ToolStripMenuItem("定型文");
                snippetLabelItem.BackColor = Color.Gray;
                snippetLabelItem.ForeColor = Color.White;
                tempMenuList.Add(snippetLabelItem);
            }

            // Sorting first makes the TargetIndex values match snippetList positions as they are
            // after the sort.
            sortSnippetList();
            foreach (var data in snippetList.Select((obj, index) => new { obj, index })) {

                TextMenuItem textMenuItem = new TextMenuItem();

                if (data.obj.ToString() == "AwesomeClip.FolderData") {
                    FolderData folderData = (FolderData)data.obj;
                    textMenuItem.Text = "【" + folderData.Label + "】";
                    textMenuItem.TargetSource = "folder";
                    textMenuItem.TargetIndex = data.index;

                    // An empty folder gets an "empty" placeholder child with no click handler, so
                    // it still opens as a submenu.
                    if (folderData.Items.Count == 0) {
                        TextMenuItem fixItem = new TextMenuItem();
                        fixItem.Text = "空";
                        textMenuItem.DropDownItems.Add(fixItem);

                    } else {
                        // Folder children record both their index in the folder and the folder's
                        // index in snippetList; getObjectByIndex needs both.
                        makeFolderItems(ref mainForm, ref textMenuItem, folderData, data.index);
                    }
                    textMenuItem.MouseDown += new MouseEventHandler(mainForm.FolderItem_MouseDown);

                } else {
                    HistoryData historyData = (HistoryData)data.obj;
                    textMenuItem.Text = labelTrim(historyData.Label);
                    if (historyData.Thumbnail != null) {
                        textMenuItem.Image = historyData.Thumbnail;
                    }
                    textMenuItem.TargetIndex = data.index;
                    textMenuItem.TargetSource = "snippet";
                    textMenuItem.Click += new EventHandler(mainForm.textClick);
                    textMenuItem.MouseDown += new MouseEventHandler(mainForm.MenuItem_MouseDown);
                }
                tempMenuList.Add(textMenuItem);
            }
            return tempMenuList;
        }

        /// <summary>
        /// Builds flat entries for search mode and appends them straight to the caller's tempList;
        /// the TextMenuItem made for a folder is only a carrier and is never added.
        /// </summary>
        private void makeSnippetFlatMenuList(ref MainForm mainForm, ref List<object> tempList) {
            sortSnippetList();
            foreach (var data in snippetList.Select((obj, index) => new { obj, index })) {

                TextMenuItem textMenuItem = new TextMenuItem();

                if (data.obj.ToString() == "AwesomeClip.FolderData") {
                    FolderData folderData = (FolderData)data.obj;
                    textMenuItem.TargetIndex = data.index;

                    // Folders with no items add nothing in search mode.
                    if (folderData.Items.Count > 0) {
                        makeFolderItemsFlat(ref mainForm, ref textMenuItem, folderData, data.index, ref tempList);
                    }

                } else {
                    HistoryData historyData = (HistoryData)data.obj;
                    if (mainForm.isShowObject(historyData)) {
                        textMenuItem.Text = "定型文/"+labelTrim(historyData.Label);


                        if (historyData.Thumbnail != null) {
                            textMenuItem.Image = historyData.Thumbnail;
                        }
                        textMenuItem.TargetIndex = data.index;
                        textMenuItem.TargetSource = "snippet";
                        textMenuItem.Click += new EventHandler(mainForm.textClick);
                        textMenuItem.MouseDown += new MouseEventHandler(mainForm.MenuItem_MouseDown);

                        tempList.Add(textMenuItem);
                    }
                }
            }
        }

        /// <summary>
        /// Every macro gets the same icon and the "macro" source; the filter does not apply to
        /// macros.
        /// </summary>
        private List<ToolStripMenuItem> makeMacroMenuList(ref MainForm mainForm) {
            List<ToolStripMenuItem> tempMenuList = new List<ToolStripMenuItem>();
            foreach (var data in macroList.Select((obj, index) => new { obj, index })) {
                var macroMenuItem = new TextMenuItem();
                var macroData = (MacroData)data.obj;
                macroMenuItem.Text = macroData.Label;
                macroMenuItem.Image = Properties.Resources.MacroBlack;
                macroMenuItem.TargetIndex = data.index;
                macroMenuItem.TargetSource = "macro";
                macroMenuItem.Click += new EventHandler(mainForm.textClick);
                macroMenuItem.MouseDown += new MouseEventHandler(mainForm.MenuItem_MouseDown);

                tempMenuList.Add(macroMenuItem);
            }
            return tempMenuList;
        }

        //フォルダの簡略表示を行う
        private void makeFolderItems(ref MainForm mainForm, ref TextMenuItem folderItem, FolderData folder, int targetFolderIndex) {
            foreach (var data in folder.Items.Select((obj, index) => new { obj, index })) {
                HistoryData historyData = (HistoryData)data.obj;
                TextMenuItem addItem = new TextMenuItem();
                addItem.Text = labelTrim(historyData.Label);
                if (historyData.Thumbnail != null) {
                    addItem.Image = historyData.Thumbnail;
                }
                addItem.TargetIndex = data.index;
                addItem.TargetFolderIndex = targetFolderIndex;
                addItem.TargetSource = "snippet";
                addItem.Click += new EventHandler(mainForm.textClick);
                addItem.MouseDown += new MouseEventHandler(mainForm.MenuItem_MouseDown);
                folderItem.DropDownItems.Add(addItem);
            }
        }

        /// <summary>
        /// Each child label is prefixed with the folder name, and only children that pass
        /// isShowObject are added.
        /// </summary>
        private void makeFolderItemsFlat(ref MainForm mainForm, ref TextMenuItem folderItem, FolderData folder, int targetFolderIndex, ref List<object> tempList) {
            var folderLabel = folder.Label;
            foreach (var data in folder.Items.Select((obj, index) => new { obj, index })) {
                HistoryData historyData = (HistoryData)data.obj;
                if (mainForm.isShowObject(historyData)) {
                    TextMenuItem addItem = new TextMenuItem();
                    addItem.Text = folderLabel + "/" + labelTrim(historyData.Label);
                    if (historyData.Thumbnail != null) {
                        addItem.Image = historyData.Thumbnail;
                    }
                    addItem.TargetIndex = data.index;
                    addItem.TargetFolderIndex = targetFolderIndex;
                    addItem.TargetSource = "snippet";
                    addItem.Click += new EventHandler(mainForm.textClick);
                    addItem.MouseDown += new MouseEventHandler(mainForm.MenuItem_MouseDown);
                    tempList.Add(addItem);
                }
            }
        }

        //配列の並び替え（フォルダを上に反映させる用）
        public void sortSnippetList() {
            // Rebuilds the list with folders first, then snippets, each group keeping its order.
            // Entries are matched by their ToString type name, so an entry of any other type is
            // dropped.
            List<object> tempList = new List<object>();

            foreach (var data in snippetList) {
                if (data.ToString() == "AwesomeClip.FolderData") {
                    tempList.Add(data);

                }
            }
            foreach (var data in snippetList) {
                if (data.ToString() == "AwesomeClip.HistoryData") {
                    tempList.Add(data);
                }
            }
            // Replaces the list with the newly built one, so indexes taken before the sort can
            // point to different entries afterwards.
            snippetList = tempList;
        }


        //定型文内のフォルダを取得する
        public FolderData getFolderByIndex(int index) {
            return (FolderData)snippetList[index];
        }

        //履歴一覧から対象のオブジェクトを取り出す
        public HistoryData getObjectByIndex(int index) {
            return (HistoryData)historyList[index];
        }

        //マクロを取り出す
        public MacroData getMacroByIndex(int index) {
            return (MacroData)macroList[index];
        }

        //定型文から対象のオブジェクトを取り出す
        public HistoryData getObjectByIndex(TextMenuItem targetItem) {
            // An empty TargetSource means a history item; any other source is looked up in
            // snippetList, at top level when TargetFolderIndex is -1 and inside that folder
            // otherwise.
            if (targetItem.TargetSource == "") {
                return (HistoryData)historyList[targetItem.TargetIndex];
            } else {
                if (targetItem.TargetFolderIndex == -1) {
                    return (HistoryData)snippetList[targetItem.TargetIndex];
                } else {
                    return (HistoryData)((FolderData)snippetList[targetItem.TargetFolderIndex]).Items[targetItem.TargetIndex];
                }
            }
        }
    }

    //履歴情報
    [Serializable]
    public class HistoryData {
        //名前（ラベル）
        string _label;
        /// <summary>
        /// Text shown in menus after labelTrim; Add sets it to the clipboard text or the picture
        /// placeholder.
        /// </summary>
        public string Label {
            get { return _label; }
            set { _label = value; }
        }

        //種別
        string _kind;
        public string Kind {
            get { return _kind; }
            set { _kind = value; }
        }

        //オブジェクト情報
        Dictionary<string, dynamic> _object = new Dictionary<string, dynamic>();
        /// <summary>
        /// Maps clipboard format names to stored data; the two-argument constructor stores the
        /// caller's dictionary itself, not a copy.
        /// </summary>
        public Dictionary<string, dynamic> Object {
            get { return _object; }
            set { _object = value; }
        }

        //追加情報（テキストとファイル）
        string _text;
        /// <summary>
        /// Clipboard text, which DuplicateDelete compares against to find repeated copies.
        /// </summary>
        public string Text {
            get { return _text; }
            set { _text = value; }
        }
        string _target;
        public string Target {
            get { return _target; }
            set { _target = value; }
        }

        //一時的なラベル情報
        string _tempLabel;
        public string TempLabel {
            get { return _tempLabel; }
            set { _tempLabel = value; }
        }

        //サムネイル情報
        Image _thumbnail;
        public Image Thumbnail {
            get { return _thumbnail; }
            set { _thumbnail = value; }
        }

        //オブジェクト情報板
        public HistoryData() {
        }

        //オブジェクト情報板
        public HistoryData(string kind, string label, Dictionary<string, dynamic> obj) {
            // Text and Thumbnail are left unset here; Add fills them in afterwards.
            _kind = kind;
            _label = label;
            _object = obj;
        }

        //プレーンテキスト取得用
        public void setPlainText(string kind, string label, string text) {
            _label = label;
            _text = text;
            _kind = kind;
            // Puts a new dictionary holding only the text, so IsPlainText is true afterwards.
            _object = new Dictionary<string, dynamic>();
            _object.Add("Text", text);
        }

        //プレーンテキストかを判定
        public bool IsPlainText() {
            // True for an entry with no formats or with only "Text"; any other format, such as
            // UnicodeText or an image, makes it false.
            return _object.Count == 0 || (_object.Count == 1 && _object.ContainsKey("Text"));
        }

        //ディープコピー
        public HistoryData Clone() {
            using (var ms = new MemoryStream()) {
                var formatter = new BinaryFormatter();
                // BinaryFormatter copies the whole object graph, so every value in Object and the
                // Thumbnail must be serializable or Serialize throws. The stream is rewound before
                // deserializing the copy.
                formatter.Serialize(ms, this);
                ms.Position = 0;
                return (HistoryData)formatter.Deserialize(ms);
            }
        }
    }

}

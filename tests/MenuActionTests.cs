/*
 * Tests for right-click editing, deleting, clearing and pasting. They answer modal InputBox and
 * MessageBox dialogs through a polling timer, because those dialogs block the call that opens
 * them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace AwesomeClip.Tests {
    public class MenuActionTests {
        /// <summary>
        /// Right button, one click, at 0,0 with no wheel delta.
        /// </summary>
        static readonly MouseEventArgs rightClick = new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0);

        //次々に開くモーダルダイアログ（InputBox・MessageBox）へ順に答える
        internal static void Answer(params KeyValuePair<string, DialogResult>[] answers) {
            // Answer must be called before the action that opens the dialogs. The WinForms timer
            // still ticks while a modal loop runs, so each tick can find the open dialog.
            Queue<KeyValuePair<string, DialogResult>> queue = new Queue<KeyValuePair<string, DialogResult>>(answers);
            Form answered = null;
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += (sender, e) => {
                // Skipping the dialog just answered stops a second tick from answering it again
                // before it has closed.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f != answered);
                if (dialog == null) {
                    return;
                }
                answered = dialog;
                KeyValuePair<string, DialogResult> answer = queue.Dequeue();
                // Fills every text box, which covers the InputBox field; a MessageBox has none, so
                // only its result matters.
                foreach (TextBox box in dialog.Controls.OfType<TextBox>()) {
                    box.Text = answer.Key;
                }
                // Setting DialogResult on a modal form closes it and returns that value to the
                // caller.
                dialog.DialogResult = answer.Value;
                if (queue.Count == 0) {
                    // After the last answer the timer stops, so dialogs that open later are left
                    // unanswered.
                    timer.Dispose();
                }
            };
            timer.Start();
        }

        static KeyValuePair<string, DialogResult> Reply(string text, DialogResult result) {
            return new KeyValuePair<string, DialogResult>(text, result);
        }

        /// <summary>
        /// First throws if no item has that text, which fails the test with a clear exception.
        /// </summary>
        static TextMenuItem Item(ToolStripItemCollection items, string text) {
            return items.OfType<TextMenuItem>().First(i => i.Text == text);
        }

        //右クリックで開いた定型文登録を操作して保存する
        static void StoreFromEdit(MainForm form, TextMenuItem item, int folderChoice, string newFolder) {
            form.MenuItem_MouseDown(item, rightClick);
            // The editor was just shown non-modally as an owned form, so the last SnippetEdit in
            // OwnedForms is the one to drive; the using disposes it afterwards.
            using (SnippetEdit edit = form.OwnedForms.OfType<SnippetEdit>().Last()) {
                ComboBox folders = (ComboBox)edit.Controls["comboBoxFolder"];
                // A negative choice selects the last combo entry; the test that uses it ends up
                // with a new folder named after the text box.
                folders.SelectedIndex = folderChoice < 0 ? folders.Items.Count - 1 : folderChoice;
                edit.Controls["NewFolderTextBox"].Text = newFolder;
                ((Button)edit.Controls["buttonStore"]).PerformClick();
            }
        }

        /// <summary>
        /// The clipboard is overwritten first, so the assertion can only pass if the click put the
        /// entry back.
        /// </summary>
        [Fact]
        public void ClickingHistoryItemPutsItsTextOnClipboard() {
            using (MainForm form = MainFormTests.NewForm()) {
                form.historyManager.HistoryAdd(MainFormTests.Text("paste me"));
                Clipboard.SetText("something else");
                form.historyManager.makeList(ref form.menu, form);
                Item(form.menu.Items, "1: paste me").PerformClick();
                Assert.Equal("paste me", Clipboard.GetText());
            }
        }

        /// <summary>
        /// Registering a history entry with the last folder choice and "memo" creates folder 0
        /// holding a copy, not the history object itself. Editing that snippet with choice 0 and no
        /// new name moves the same object to snippetList[1], after the folder at index 0, and
        /// leaves the folder empty.
        /// </summary>
        [Fact]
        public void SnippetEditRegistersIntoNewFolderAndMovesToTopLevel() {
            using (MainForm form = MainFormTests.NewForm()) {
                HistoryManager manager = form.historyManager;
                manager.HistoryAdd(MainFormTests.Text("note"));
                manager.makeList(ref form.menu, form);
                StoreFromEdit(form, Item(form.menu.Items, "1: note"), -1, "memo");

                FolderData folder = manager.getFolderByIndex(0);
                Assert.Equal("memo", folder.Label);
                HistoryData snippet = (HistoryData)folder.Items.Single();
                Assert.Equal("note", snippet.Label);
                Assert.NotSame(manager.getObjectByIndex(0), snippet);

                manager.makeSnippetList(ref form.menu, form);
                StoreFromEdit(form, Item(Item(form.menu.Items, "【memo】").DropDownItems, "note"), 0, "");
                Assert.Empty(manager.getFolderByIndex(0).Items);
                Assert.Same(snippet, manager.snippetList[1]);
            }
        }

        /// <summary>
        /// No keeps the macro and Yes removes it; the same menu item is used twice because deletion
        /// goes by its stored index.
        /// </summary>
        [Fact]
        public void MacroIsListedAndDeletedAfterYes() {
            using (MainForm form = MainFormTests.NewForm()) {
                form.historyManager.macroList.Add(PersistenceTests.Macro());
                form.historyManager.makeList(ref form.menu, form);
                ToolStripMenuItem macros = form.menu.Items.OfType<ToolStripMenuItem>().First(i => i.Text == "操作記録");
                TextMenuItem item = Item(macros.DropDownItems, "hello");

                Answer(Reply("", DialogResult.No));
                form.MenuItem_MouseDown(item, rightClick);
                Assert.Single(form.historyManager.macroList);
                Answer(Reply("", DialogResult.Yes));
                form.MenuItem_MouseDown(item, rightClick);
                Assert.Empty(form.historyManager.macroList);
            }
        }

        /// <summary>
        /// A No answer leaves history intact; after two Yes answers the rebuilt menu shows "履歴なし"
        /// and no snippets remain.
        /// </summary>
        [Fact]
        public void ClearItemsEmptyHistoryAndSnippetsAfterYes() {
            using (MainForm form = MainFormTests.NewForm()) {
                form.historyManager.HistoryAdd(MainFormTests.Text("gone"));
                form.historyManager.AddSnippet(MainFormTests.Text("gone too"), -1);
                Answer(Reply("", DialogResult.No));
                SearchSliderTests.Click(form, "履歴クリア");
                Assert.Single(form.historyManager.historyList);

                Answer(Reply("", DialogResult.Yes));
                SearchSliderTests.Click(form, "履歴クリア");
                Answer(Reply("", DialogResult.Yes));
                SearchSliderTests.Click(form, "定型文クリア");
                form.historyManager.makeList(ref form.menu, form);
                Assert.Equal("履歴なし", form.menu.Items[0].Text);
                Assert.Empty(form.historyManager.snippetList);
            }
        }

        /// <summary>
        /// OK with "new" renames the folder in place. An empty name asks for confirmation: No keeps
        /// it, and Yes empties snippetList, since the folder was its only entry.
        /// </summary>
        [Fact]
        public void FolderIsRenamedAndDeletedFromItsMenuItem() {
            using (MainForm form = MainFormTests.NewForm()) {
                FolderData folder = new FolderData();
                folder.Label = "old";
                form.historyManager.AddFolder(folder);
                form.historyManager.makeSnippetList(ref form.menu, form);
                TextMenuItem item = Item(form.menu.Items, "【old】");

                Answer(Reply("new", DialogResult.OK));
                form.FolderItem_MouseDown(item, rightClick);
                Assert.Equal("new", form.historyManager.getFolderByIndex(0).Label);

                Answer(Reply("", DialogResult.OK), Reply("", DialogResult.No));
                form.FolderItem_MouseDown(item, rightClick);
                Assert.Single(form.historyManager.snippetList);

                Answer(Reply("", DialogResult.OK), Reply("", DialogResult.Yes));
                form.FolderItem_MouseDown(item, rightClick);
                Assert.Empty(form.historyManager.snippetList);
            }
        }
    }
}

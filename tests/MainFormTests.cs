/*
 * xUnit tests that drive MainForm through its menus and timer handler against a fresh, empty
 * storage folder. Parallel runs are disabled because every test shares the system clipboard and
 * the application's open-forms list. The helpers build a form, simulate a copy by calling the tick
 * handler directly, and make plain-text HistoryData entries for the other test classes.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AwesomeClip.Tests {
    public class MainFormTests {
        //保存先を空の一時フォルダにしたメインフォーム
        internal static MainForm NewForm() {
            // The constructor already builds a manager on the default path; the path is then
            // redirected to a unique temp folder and a second manager is built so that nothing
            // saved earlier is loaded.
            MainForm form = new MainForm();
            form.settingData.SettingPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(form.settingData.SettingPath);
            form.historyManager = new HistoryManager(form);
            return form;
        }

        internal static void Copy(MainForm form, string text) {
            Clipboard.SetText(text);
            // Calls the tick directly instead of waiting up to 500 ms for the timer.
            form.clipboardTimer_Tick(null, EventArgs.Empty);
        }

        internal static HistoryData Text(string text) {
            HistoryData historyData = new HistoryData();
            historyData.setPlainText("text", text, text);
            return historyData;
        }

        /// <summary>
        /// Trace with a limit of 2: alpha, beta, then alpha again moves alpha to the top without a
        /// duplicate; gamma then pushes beta out.
        /// </summary>
        [Fact]
        public void CopiedTextGoesToTopOnceWithinHistoryMax() {
            using (MainForm form = NewForm()) {
                form.settingData.HistoryMax = 2;
                Copy(form, "alpha");
                Copy(form, "beta");
                Copy(form, "alpha");
                Assert.Equal(new[] { "alpha", "beta" }, form.historyManager.historyList.Select(h => ((HistoryData)h).Label));
                Copy(form, "gamma");
                Assert.Equal(new[] { "gamma", "alpha" }, form.historyManager.historyList.Select(h => ((HistoryData)h).Label));
            }
        }

        /// <summary>
        /// Entries 12 down to 1 are added, then 40 x's, which become newest. The root shows ten
        /// entries numbered 1 to 9 and then 0, with the long label cut to 30 characters. Entries
        /// 10-12 land in the " 11 - 20" group, and the snippet submenu shows the folder in brackets
        /// with "空" for its empty contents.
        /// </summary>
        [Fact]
        public void HistoryMenuShowsEntriesSnippetsAndFixedItems() {
            using (MainForm form = NewForm()) {
                form.historyManager.makeList(ref form.menu, form);
                Assert.Equal("履歴なし", form.menu.Items[0].Text);

                for (int i = 12; i >= 1; i--) {
                    form.historyManager.HistoryAdd(Text("entry " + i));
                }
                form.historyManager.HistoryAdd(Text(new string('x', 40)));
                FolderData folder = new FolderData();
                folder.Label = "work";
                form.historyManager.AddFolder(folder);
                form.historyManager.makeList(ref form.menu, form);

                string[] texts = form.menu.Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray();
                Assert.Equal("1: " + new string('x', 30), texts[0]);
                Assert.Equal("2: entry 1", texts[1]);
                Assert.Equal("0: entry 9", texts[9]);
                ToolStripMenuItem group = (ToolStripMenuItem)form.menu.Items[10];
                Assert.Equal(" 11 - 20", group.Text);
                Assert.Equal(new[] { "entry 10", "entry 11", "entry 12" }, group.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                ToolStripMenuItem snippets = (ToolStripMenuItem)form.menu.Items[12];
                Assert.Equal("定型文", snippets.Text);
                Assert.Equal("【work】", snippets.DropDownItems[0].Text);
                Assert.Equal("空", ((ToolStripMenuItem)snippets.DropDownItems[0]).DropDownItems[0].Text);
                Assert.Single(form.menu.Items.OfType<FixStripSeparator>());
                Assert.Equal("終了", texts.Last());
            }
        }

        /// <summary>
        /// The left-click menu starts with a "定型文" heading followed by the snippet labels and still
        /// ends with the fixed "終了".
        /// </summary>
        [Fact]
        public void SnippetMenuStartsWithItsLabel() {
            using (MainForm form = NewForm()) {
                form.historyManager.AddSnippet(Text("greeting"), -1);
                form.historyManager.makeSnippetList(ref form.menu, form);
                Assert.Equal(new[] { "定型文", "greeting" }, form.menu.Items.Cast<ToolStripItem>().Take(2).Select(i => i.Text));
                Assert.Equal("終了", form.menu.Items[form.menu.Items.Count - 1].Text);
            }
        }
    }
}

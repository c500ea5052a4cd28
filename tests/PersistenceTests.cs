/*
 * Tests that history, snippets and macros survive a save and reload, export and import between two
 * forms, and that a file holding an unexpected type reads as an empty list. A new HistoryManager
 * built on the same form stands in for a restart, since it loads from SettingPath.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace AwesomeClip.Tests {
    public class PersistenceTests {
        internal static MacroData Macro() {
            MacroData macro = new MacroData();
            macro.Label = "hello";
            macro.Keys = "hello{ENTER}";
            return macro;
        }

        /// <summary>
        /// The image entry carries a Bitmap format and a PNG stream. After allStore, a new manager
        /// must bring back both entries newest first, the 4x3 thumbnail, the exact PNG bytes 1, 2,
        /// 3, the folder item, the macro keys, and a history.bin file.
        /// </summary>
        [Fact]
        public void SavedEntriesComeBackInANewManager() {
            using (MainForm form = MainFormTests.NewForm()) {
                HistoryManager first = form.historyManager;
                first.HistoryAdd(MainFormTests.Text("saved text"));
                Bitmap bitmap = new Bitmap(4, 3);
                HistoryData image = new HistoryData("text", "図形/画像", new Dictionary<string, object> { { "Bitmap", bitmap }, { "PNG", new MemoryStream(new byte[] { 1, 2, 3 }) } });
                image.Thumbnail = bitmap;
                first.HistoryAdd(image);
                FolderData folder = new FolderData();
                folder.Label = "work";
                folder.Items.Add(MainFormTests.Text("in folder"));
                first.AddFolder(folder);
                first.macroList.Add(Macro());
                first.allStore();

                HistoryManager second = new HistoryManager(form);
                Assert.Equal(new[] { "図形/画像", "saved text" }, second.historyList.Select(h => ((HistoryData)h).Label));
                HistoryData imageBack = second.getObjectByIndex(0);
                Assert.Equal(new Size(4, 3), imageBack.Thumbnail.Size);
                Assert.Equal(new byte[] { 1, 2, 3 }, ((MemoryStream)imageBack.Object["PNG"]).ToArray());
                Assert.Equal("in folder", ((HistoryData)second.getFolderByIndex(0).Items[0]).Label);
                Assert.Equal("hello{ENTER}", second.getMacroByIndex(0).Keys);
                Assert.True(File.Exists(Path.Combine(form.settingData.SettingPath, "history.bin")));
            }
        }

        /// <summary>
        /// Snippets and macros exported from one form are imported into another. A manager rebuilt
        /// on the second form proves the import was also stored; "top" sits at index 1 because the
        /// folder occupies 0.
        /// </summary>
        [Fact]
        public void ExportedSnippetsAndMacrosImportWhole() {
            using (MainForm form = MainFormTests.NewForm())
            using (MainForm other = MainFormTests.NewForm()) {
                FolderData folder = new FolderData();
                folder.Label = "work";
                folder.Items.Add(MainFormTests.Text("in folder"));
                form.historyManager.AddFolder(folder);
                form.historyManager.AddSnippet(MainFormTests.Text("top"), -1);
                form.historyManager.macroList.Add(Macro());
                string snippetFile = Path.Combine(form.settingData.SettingPath, "exported-snippets");
                string macroFile = Path.Combine(form.settingData.SettingPath, "exported-macros");
                form.historyManager.snippetSave(snippetFile);
                form.historyManager.macroSave(macroFile);

                other.historyManager.snippetImport(snippetFile);
                other.historyManager.macroImport(macroFile);
                HistoryManager restarted = new HistoryManager(other);
                Assert.Equal("in folder", ((HistoryData)restarted.getFolderByIndex(0).Items[0]).Label);
                Assert.Equal("top", ((HistoryData)restarted.snippetList[1]).Label);
                Assert.Equal("hello{ENTER}", restarted.getMacroByIndex(0).Keys);
            }
        }

        /// <summary>
        /// One Point among the entries makes the whole file read back empty, so the valid
        /// HistoryData is dropped as well.
        /// </summary>
        [Fact]
        public void FileNamingAnotherTypeReadsAsEmptyList() {
            string path = Path.GetTempFileName();
            FileManager.setHistoryToFile(new List<object> { MainFormTests.Text("kept out"), new Point(1, 2) }, path);
            Assert.Empty((List<object>)FileManager.getHistoryFromFile(path));
        }
    }
}

/*
 * Tests for search filtering in the tray menu and for the image slider's captions, keyboard paste
 * and folder navigation. Each test starts from the same four-entry form and answers the search
 * InputBox through MenuActionTests.Answer.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace AwesomeClip.Tests {
    public class SearchSliderTests {
        internal static void Click(MainForm form, string text) {
            // Searches only top-level items, which is where the fixed commands sit.
            form.menu.Items.Cast<ToolStripItem>().First(i => i.Text == text).PerformClick();
        }

        static void Search(MainForm form, string word) {
            // The answer is queued before the click, because the click blocks in the InputBox
            // until it is answered.
            MenuActionTests.Answer(new KeyValuePair<string, DialogResult>(word, DialogResult.OK));
            Click(form, "検索");
        }

        static ImageSlider OpenSlider(MainForm form) {
            Click(form, "スライダー表示");
            return form.OwnedForms.OfType<ImageSlider>().Last();
        }

        /// <summary>
        /// Calls the private key handler by reflection with a null sender, so the slider needs no
        /// focus or real key events.
        /// </summary>
        static void Press(ImageSlider slider, Keys key) {
            typeof(ImageSlider).GetMethod("sliderPanel_PreviewKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(slider, new object[] { null, new PreviewKeyDownEventArgs(key) });
        }

        static MainForm FormWithEntries() {
            MainForm form = MainFormTests.NewForm();
            // banana is added last, so it becomes entry 1 and apple pie entry 2.
            form.historyManager.HistoryAdd(MainFormTests.Text("apple pie"));
            form.historyManager.HistoryAdd(MainFormTests.Text("banana"));
            FolderData folder = new FolderData();
            folder.Label = "fruit";
            folder.Items.Add(MainFormTests.Text("apple juice"));
            form.historyManager.AddFolder(folder);
            form.historyManager.AddSnippet(MainFormTests.Text("apple tart"), -1);
            return form;
        }

        /// <summary>
        /// Everything before the separator is the search title, matching history entries with their
        /// numbers, folder and top-level snippets prefixed by their location, and the item that
        /// clears the search. banana is filtered out and returns to the top once the search is
        /// cleared.
        /// </summary>
        [Fact]
        public void SearchNarrowsMenuUntilCleared() {
            using (MainForm form = FormWithEntries()) {
                Search(form, "apple");
                form.historyManager.makeList(ref form.menu, form);
                string[] texts = form.menu.Items.Cast<ToolStripItem>().TakeWhile(i => !(i is FixStripSeparator)).Select(i => i.Text).ToArray();
                Assert.Equal(new[] { "検索: apple", "1: apple pie", "fruit/apple juice", "定型文/apple tart", "※検索・絞り込み解除" }, texts);

                Click(form, "※検索・絞り込み解除");
                form.historyManager.makeList(ref form.menu, form);
                Assert.Equal("1: banana", form.menu.Items[0].Text);
            }
        }

        /// <summary>
        /// The slider caption shows "fruit/apple juice" while the stored label stays "apple juice",
        /// so the prefix is added only for display.
        /// </summary>
        [Fact]
        public void SliderSearchShowsCaptionsAndKeepsLabels() {
            using (MainForm form = FormWithEntries()) {
                Search(form, "apple");
                using (ImageSlider slider = OpenSlider(form)) {
                    Panel panel = slider.Controls.OfType<Panel>().Single();
                    Assert.Contains("fruit/apple juice", panel.Controls.OfType<Label>().Select(l => l.Text));
                }
                Assert.Equal("apple juice", ((HistoryData)form.historyManager.getFolderByIndex(0).Items[0]).Label);
            }
        }

        /// <summary>
        /// Right then Enter pastes apple pie, the second entry. After ModeChange(false) every
        /// control that was in the panel must be disposed, and Enter then opens a folder whose list
        /// starts with a ReturnObject followed by its item.
        /// </summary>
        [Fact]
        public void SliderEnterPastesAndOpensFolderWithReturnFirst() {
            using (MainForm form = FormWithEntries()) {
                using (ImageSlider slider = OpenSlider(form)) {
                    Press(slider, Keys.Right);
                    Press(slider, Keys.Return);
                    Assert.Equal("apple pie", Clipboard.GetText());

                    Control[] replaced = slider.Controls.OfType<Panel>().Single().Controls.Cast<Control>().ToArray();
                    slider.ModeChange(false);
                    Assert.All(replaced, control => Assert.True(control.IsDisposed));
                    Press(slider, Keys.Return);
                    List<object> shown = (List<object>)typeof(ImageSlider).GetField("targetList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(slider);
                    Assert.IsType<ReturnObject>(shown[0]);
                    Assert.Equal("apple juice", ((HistoryData)shown[1]).Label);
                }
            }
        }
    }
}

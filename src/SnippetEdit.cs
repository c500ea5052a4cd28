/*
 * Provides a dialog that either registers a clipboard history entry as a snippet or edits, moves
 * or deletes an existing snippet. The caller sets StoreData, Mode, TargetIndex and
 * TargetFolderIndex and makes a MainForm the Owner before the form loads, because loading and both
 * buttons go through that owner's historyManager. On load the folder combo box is rebuilt from the
 * snippet list and the current folder is preselected. The store and delete buttons then change the
 * history manager and hide the form rather than closing it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace AwesomeClip {
  public class SnippetEdit : Form {
    private HistoryData _storeData;
    /// <summary>
    /// An empty string means the entry comes from the history. Any other value means an existing
    /// snippet is being edited, which changes both the button captions and what the buttons do.
    /// </summary>
    private string _mode = "";
    private int _targetIndex;
    /// <summary>
    /// -1 stands for the top level of the snippet list, matching the key of the first combo box
    /// item.
    /// </summary>
    private int _targetFolderIndex = -1;

    private IContainer components;
    private TextBox textBoxLabel;
    private Label label1;
    private TextBox textBoxText;
    private Button buttonStore;
    private Button buttonDelete;
    private PictureBox thumbnail;
    private Label label2;
    private ComboBox comboBoxFolder;
    private TextBox NewFolderTextBox;

    public HistoryData StoreData {
      get { return _storeData; }
      set { _storeData = value; }
    }

    public string Mode {
      get { return _mode; }
      set { _mode = value; }
    }

    public int TargetIndex {
      get { return _targetIndex; }
      set { _targetIndex = value; }
    }

    public int TargetFolderIndex {
      get { return _targetFolderIndex; }
      set { _targetFolderIndex = value; }
    }

    public SnippetEdit() {
      InitializeComponent();

      // The new-folder name box stays disabled until the last combo box item is chosen.
      StartPosition = FormStartPosition.CenterScreen;

      NewFolderTextBox.Text = "";
      NewFolderTextBox.Enabled = false;
    }

    /// <summary>
    /// _storeData is read without a null check, so StoreData must be assigned before the form is
    /// shown.
    /// </summary>
    private void SnippetEdit_Load(object sender, EventArgs e) {
      makeFolderComboBox();

      textBoxLabel.Text = _storeData.Label;

      NewFolderTextBox.Text = "";

      // The thumbnail and the text box occupy the same area, so only one of them is shown,
      // depending on whether the entry carries an image.
      if (_storeData.Thumbnail != null) {
        this.textBoxText.Hide();
        this.thumbnail.Image = _storeData.Thumbnail;
        this.thumbnail.SizeMode = PictureBoxSizeMode.Zoom;
        this.thumbnail.Show();
      } else {
        this.textBoxText.Text = _storeData.Text;
        this.textBoxText.Show();
        this.thumbnail.Hide();
      }

      if (_mode == "") {
        this.buttonDelete.Show();
        this.buttonDelete.Text = "履歴から削除";
        this.buttonStore.Text = "登録";
      } else {
        this.buttonDelete.Show();
        this.buttonDelete.Text = "削除";
        this.buttonStore.Text = "修正";
      }

      // Each item's key is the folder's index in the snippet list (-1 for the top level), so the
      // item whose key matches is selected.
      int targetIndex = this.comboBoxFolder.Items.Cast<KeyValueObject>().ToList().FindIndex(item => item.Key == this.TargetFolderIndex);
      // If no item's key matches, FindIndex returns -1, and setting SelectedIndex to -1 leaves no
      // folder selected.
      this.comboBoxFolder.SelectedIndex = targetIndex;

      this.Focus();
      this.textBoxLabel.Focus();
      this.ActiveControl = this.textBoxLabel;
    }

    private void makeFolderComboBox() {
      // The cast requires the Owner to be a MainForm; any other owner makes this throw.
      List<object> snippetList = ((MainForm)this.Owner).historyManager.snippetList;
      comboBoxFolder.Items.Clear();
      comboBoxFolder.Items.Add(new KeyValueObject(-1, "定型文トップ階層"));
      foreach (var v in snippetList.Select((obj, index) => new { obj, index })) {
        // Folders are recognised by comparing ToString() with the full type name, which matches
        // only while FolderData does not override ToString.
        if (v.obj.ToString() == "AwesomeClip.FolderData") {
          string folderName = ((FolderData)v.obj).Label;

          // The key is the item's position in the whole snippet list, not its position among
          // folders. For example, a folder at list index 3 after two snippets gets key 3.
          comboBoxFolder.Items.Add(new KeyValueObject(v.index, folderName));
        }
      }

      // Key -2 marks the new-folder item, and isNewFolderSelected depends on it always being added
      // last.
      comboBoxFolder.Items.Add(new KeyValueObject(-2, "--新規フォルダ追加--"));

      // Selecting item 0 raises SelectedIndexChanged, which keeps the new-folder box disabled.
      comboBoxFolder.SelectedIndex = 0;
    }

    private void comboBoxFolder_SelectedIndexChanged(object sender, EventArgs e) {
      NewFolderTextBox.Enabled = isNewFolderSelected();
    }

    private bool isNewFolderSelected() {
      // This tests the position of the selection rather than the key, so it holds only while the
      // new-folder item is the last one.
      return comboBoxFolder.SelectedIndex == comboBoxFolder.Items.Count - 1;
    }

    private void buttonStore_Click(object sender, EventArgs e) {
      int folderIndex = 0;
      if (isNewFolderSelected()) {
        string folderName = NewFolderTextBox.Text;
        if (folderName == "") {
          MessageBox.Show("フォルダ名を入力してください");
          return;
        }

        HistoryManager historyManager = ((MainForm)this.Owner).historyManager;

        FolderData folderData = new FolderData();
        folderData.Label = folderName;
        // AddFolder's return value is used as the target folder index for the snippet saved below.
        folderIndex = historyManager.AddFolder(folderData);
      } else {
        // The key is the folder's index in the snippet list, and -1 for the top level.
        folderIndex = ((KeyValueObject)this.comboBoxFolder.SelectedItem).Key;
      }

      if (_storeData.Kind == "text") {
        // テキストオブジェクトで、text属性とテキストが不一致で、しかも装飾されたテキストである
        if (_storeData.Text != this.textBoxText.Text
          && !_storeData.IsPlainText()
          && _storeData.Thumbnail == null) {

          // Button2 makes "No" the default, so pressing Enter cancels the save.
          DialogResult result = MessageBox.Show(
            "装飾情報なしのテキストとして保存しますが、宜しいですか？",
            "",
            MessageBoxButtons.YesNo,
            MessageBoxIcon.Exclamation,
            MessageBoxDefaultButton.Button2);

          if (result == DialogResult.Yes) {
            this.StoreData.setPlainText("text", textBoxLabel.Text, textBoxText.Text);
          } else if (result == DialogResult.No) {
            return;
          }
        } else if (_storeData.Text != this.textBoxText.Text
          && _storeData.Thumbnail == null) {
          // For plain text that has been edited, the entry is rewritten without a prompt.
          this.StoreData.setPlainText("text", textBoxLabel.Text, textBoxText.Text);
        }
      }

      _storeData.Label = textBoxLabel.Text;

      if (_mode == "") {
        ((MainForm)this.Owner).historyManager.AddSnippet(_storeData, folderIndex);
      } else {
        // A snippet that stays in the same folder is updated in place. Any other destination adds
        // a copy first and then deletes the original by its old folder and index.
        if (folderIndex == this.TargetFolderIndex) {
          // 修正モード（同一フォルダ内）
          ((MainForm)this.Owner).historyManager.UpdateSnippet();
        } else if (this.isNewFolderSelected()) {
          // 修正モードで新規フォルダを指定した場合
          if (this.TargetFolderIndex == -1) {
            // からの定型文トップ階層フォルダを削除すると、indexが1つずれるので
            this.TargetIndex++;
          }
          ((MainForm)this.Owner).historyManager.AddSnippet(_storeData, folderIndex);
          ((MainForm)this.Owner).historyManager.DeleteSnippetInFolder(this.TargetFolderIndex, this.TargetIndex);
        } else {
          // 修正モードでフォルダ間移動
          ((MainForm)this.Owner).historyManager.AddSnippet(_storeData, folderIndex);
          ((MainForm)this.Owner).historyManager.DeleteSnippetInFolder(this.TargetFolderIndex, this.TargetIndex);
        }
      }

      // Hiding keeps the form instance, so the same object can be shown again.
      this.Hide();
    }

    private void buttonDelete_Click(object sender, EventArgs e) {
      // History entries are removed at once without confirmation, while snippets are removed only
      // after the user confirms.
      if (_mode == "") {
        ((MainForm)this.Owner).historyManager.RemoveAt(this.TargetIndex);
      } else {
        DialogResult result = MessageBox.Show(
          "定型文を削除しますか？",
          "",
          MessageBoxButtons.YesNo,
          MessageBoxIcon.Exclamation,
          MessageBoxDefaultButton.Button2);

        if (result == DialogResult.Yes) {
          // Top-level snippets and snippets inside folders are deleted through separate
          // historyManager calls.
          if (this.TargetFolderIndex == -1) {
            // 定型文トップ階層の削除
            ((MainForm)this.Owner).historyManager.DeleteSnippet(this.TargetIndex);
          } else {
            ((MainForm)this.Owner).historyManager.DeleteSnippetInFolder(this.TargetFolderIndex, this.TargetIndex);
          }
        }

      }
      this.Hide();
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// The thumbnail and the text box overlap on purpose. Layout is suspended while all controls
    /// are added and resumed at the end.
    /// </summary>
    private void InitializeComponent() {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(SnippetEdit));
      this.textBoxLabel = new TextBox();
      this.label1 = new Label();
      this.textBoxText = new TextBox();
      this.buttonStore = new Button();
      this.buttonDelete = new Button();
      this.thumbnail = new PictureBox();
      this.label2 = new Label();
      this.comboBoxFolder = new ComboBox();
      this.NewFolderTextBox = new TextBox();
      ((ISupportInitialize)(this.thumbnail)).BeginInit();
      this.SuspendLayout();
      //
      // textBoxLabel
      //
      this.textBoxLabel.Location = new Point(51, 9);
      this.textBoxLabel.Name = "textBoxLabel";
      this.textBoxLabel.Size = new Size(231, 19);
      this.textBoxLabel.TabIndex = 0;
      //
      // label1
      //
      this.label1.AutoSize = true;
      this.label1.Location = new Point(12, 12);
      this.label1.Name = "label1";
      this.label1.Size = new Size(33, 12);
      this.label1.TabIndex = 1;
      this.label1.Text = "ラベル";
      //
      // textBoxText
      //
      this.textBoxText.Location = new Point(12, 99);
      this.textBoxText.Multiline = true;
      this.textBoxText.Name = "textBoxText";
      this.textBoxText.Size = new Size(270, 57);
      this.textBoxText.TabIndex = 2;
      //
      // buttonStore
      //
      this.buttonStore.Location = new Point(207, 162);
      this.buttonStore.Name = "buttonStore";
      this.buttonStore.Size = new Size(75, 23);
      this.buttonStore.TabIndex = 3;
      this.buttonStore.Text = "登録";
      this.buttonStore.UseVisualStyleBackColor = true;
      this.buttonStore.Click += new EventHandler(this.buttonStore_Click);
      //
      // buttonDelete
      //
      this.buttonDelete.Location = new Point(109, 162);
      this.buttonDelete.Name = "buttonDelete";
      this.buttonDelete.Size = new Size(92, 23);
      this.buttonDelete.TabIndex = 4;
      this.buttonDelete.Text = "履歴から削除";
      this.buttonDelete.UseVisualStyleBackColor = true;
      this.buttonDelete.Click += new EventHandler(this.buttonDelete_Click);
      //
      // thumbnail
      //
      this.thumbnail.Location = new Point(14, 102);
      this.thumbnail.Name = "thumbnail";
      this.thumbnail.Size = new Size(266, 50);
      this.thumbnail.TabIndex = 5;
      this.thumbnail.TabStop = false;
      //
      // label2
      //
      this.label2.AutoSize = true;
      this.label2.Location = new Point(12, 39);
      this.label2.Name = "label2";
      this.label2.Size = new Size(40, 12);
      this.label2.TabIndex = 6;
      this.label2.Text = "フォルダ";
      //
      // comboBoxFolder
      //
      this.comboBoxFolder.DropDownStyle = ComboBoxStyle.DropDownList;
      this.comboBoxFolder.FormattingEnabled = true;
      this.comboBoxFolder.Location = new Point(52, 35);
      this.comboBoxFolder.Name = "comboBoxFolder";
      this.comboBoxFolder.Size = new Size(230, 20);
      this.comboBoxFolder.TabIndex = 7;
      this.comboBoxFolder.SelectedIndexChanged += new EventHandler(this.comboBoxFolder_SelectedIndexChanged);
      //
      // NewFolderTextBox
      //
      this.NewFolderTextBox.Location = new Point(52, 65);
      this.NewFolderTextBox.Name = "NewFolderTextBox";
      this.NewFolderTextBox.Size = new Size(231, 19);
      this.NewFolderTextBox.TabIndex = 8;
      //
      // SnippetEdit
      //
      this.AutoScaleDimensions = new SizeF(6F, 12F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ClientSize = new Size(292, 194);
      this.Controls.Add(this.NewFolderTextBox);
      this.Controls.Add(this.comboBoxFolder);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.thumbnail);
      this.Controls.Add(this.buttonDelete);
      this.Controls.Add(this.buttonStore);
      this.Controls.Add(this.textBoxText);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.textBoxLabel);
      this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
      this.Name = "SnippetEdit";
      this.Text = "定型文登録";
      this.Load += new EventHandler(this.SnippetEdit_Load);
      ((ISupportInitialize)(this.thumbnail)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}

/*
 * Shows a borderless strip along one edge of the primary screen that lists history or snippet
 * entries as square thumbnails, lets the user move through them with keys or mouse clicks, and
 * hands the chosen entry to the owning form to paste. Load wires the controls and calls
 * showImagesMenu. That method sizes the strip with calcSliderSize and then calls ModeChange, which
 * picks targetList and has makeSliderPanel rebuild the picture boxes from it. The highlighted
 * entry is tracked in selectedIndex: every rebuild resets it to 0, and sliderMovePos moves it.
 * Owner must be a MainForm, because most methods cast it directly.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace AwesomeClip
{
    /// <summary>
    /// The form is hidden rather than closed: Escape, losing activation and pasting all call Hide,
    /// so the same instance is reused.
    /// </summary>
    public class ImageSlider : Form
    {
        /// <summary>
        /// Stays null unless something assigns it, so Dispose only disposes it when set.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Scrollable host for every thumbnail and caption. It keeps keyboard focus so its
        /// PreviewKeyDown handler drives navigation.
        /// </summary>
        private Panel sliderPanel = new Panel();
        /// <summary>
        /// BtnInit adds these buttons before sliderPanel is added, so they sit earlier in the
        /// form's z-order and draw over the panel.
        /// </summary>
        private PictureBox ToHistoryBtn = new PictureBox();
        private PictureBox ToSnippetBtn = new PictureBox();
        /// <summary>
        /// Shown in place of both buttons while the owner is searching, carrying the owner's filter
        /// title.
        /// </summary>
        private Label filterLabel = new Label();

        /// <summary>
        /// Index into targetList of the highlighted entry. Because picture boxes are added in list
        /// order, it is also the position of the highlighted box among the SliderPictureBox
        /// controls.
        /// </summary>
        private int selectedIndex;
        /// <summary>
        /// Thickness of the strip: its height when horizontal, its width when vertical. Set by
        /// calcSliderSize.
        /// </summary>
        private int sliderSize;
        /// <summary>
        /// Side length of each square thumbnail, derived from sliderSize in calcSliderSize.
        /// </summary>
        private int pictureBoxSize;

        private ImageConverter converter = new ImageConverter();

        private bool _slideDirection = true;
        /// <summary>
        /// Set by calcSliderSize from SliderPos. It decides which arrow keys move the selection and
        /// which axis setSliderPos scrolls.
        /// </summary>
        private bool horizontal = true;
        /// <summary>
        /// True selects the history list, false the snippet list. Searching bypasses it.
        /// </summary>
        private bool nowMode = true;
        /// <summary>
        /// Entries currently shown. ModeChange may point it at the manager's own list object rather
        /// than a copy, so other methods replace it instead of editing it.
        /// </summary>
        List<object> targetList = new List<object>();

        public ImageSlider()
        {
            // Runs first so the Load, Activated and Deactivate handlers are registered before the
            // form is shown.
            InitializeComponent();

            this.FormBorderStyle = FormBorderStyle.None;
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.BackColor = Color.Black;
            this.ShowInTaskbar = false;
            filterLabel.ForeColor = Color.White;
        }

        /// <summary>
        /// Called once from Load. The handlers are attached with +=, so any further call would
        /// stack duplicate handlers.
        /// </summary>
        void BtnInit()
        {
            ToHistoryBtn.SizeMode = PictureBoxSizeMode.Zoom;
            ToSnippetBtn.SizeMode = PictureBoxSizeMode.Zoom;
            ToHistoryBtn.Click += new EventHandler(ToHistoryBtn_Click);
            ToSnippetBtn.Click += new EventHandler(ToSnippetBtn_Click);
            ToHistoryBtn.GotFocus += new EventHandler(ToHistoryBtn_GotFocus);
            ToSnippetBtn.GotFocus += new EventHandler(ToSnippetBtn_GotFocus);
            this.Controls.Add(ToHistoryBtn);
            this.Controls.Add(ToSnippetBtn);
            this.Controls.Add(filterLabel);
        }

        /// <summary>
        /// Puts the two buttons side by side, separated by margin. With left 20, width 99 and
        /// margin 5, the second button starts at 124. filterLabel takes the first button's spot
        /// because only one of them is visible at a time.
        /// </summary>
        void BtnAdjust(int width, int height, int left, int top, int margin)
        {
            ToHistoryBtn.Width = width;
            ToHistoryBtn.Height = height;
            ToSnippetBtn.Width = width;
            ToSnippetBtn.Height = height;
            ToHistoryBtn.Top = top;
            ToHistoryBtn.Left = left;
            ToSnippetBtn.Top = ToHistoryBtn.Top;
            ToSnippetBtn.Left = ToHistoryBtn.Left + ToHistoryBtn.Width + margin;

            filterLabel.Top = top;
            filterLabel.Left = left;
        }

        /// <summary>
        /// Centres the button pair across the strip's width. With sliderSize 414 the pair is 203
        /// wide, so the first button's Left is (414-203)/2 = 105. filterLabel's Left, (sliderSize -
        /// pictureBoxSize)/2, lands roughly at sliderSize/8, the same column as the thumbnails.
        /// </summary>
        void BtnAdjustVertical(int top, int margin)
        {
            const int buttonWidth = 99;
            const int buttonHeight = 22;
            ToHistoryBtn.Width = buttonWidth;
            ToHistoryBtn.Height = buttonHeight;
            ToSnippetBtn.Width = buttonWidth;
            ToSnippetBtn.Height = buttonHeight;
            ToHistoryBtn.Top = top;
            ToHistoryBtn.Left = (sliderSize - (buttonWidth * 2 + margin)) / 2;
            ToSnippetBtn.Top = ToHistoryBtn.Top;
            ToSnippetBtn.Left = ToHistoryBtn.Left + ToHistoryBtn.Width + margin;

            filterLabel.Width = sliderSize;
            filterLabel.Top = top;
            filterLabel.Left = (sliderSize - pictureBoxSize) / 2;
        }

        /// <summary>
        /// Passes focus back to sliderPanel so the arrow, Tab, Return and Escape keys keep reaching
        /// its PreviewKeyDown handler.
        /// </summary>
        private void ToHistoryBtn_GotFocus(object sender, EventArgs e)
        {
            sliderPanel.Focus();
        }

        private void ToSnippetBtn_GotFocus(object sender, EventArgs e)
        {
            sliderPanel.Focus();
        }

        private void ToSnippetBtn_Click(object sender, EventArgs e)
        {
            ModeChange(false);
        }

        private void ToHistoryBtn_Click(object sender, EventArgs e)
        {
            ModeChange(true);
        }

        /// <summary>
        /// Chooses targetList, updates the header controls to match, then rebuilds and refocuses
        /// the panel. While the owner is searching, the mode argument is ignored and nowMode is
        /// left unchanged.
        /// </summary>
        public void ModeChange(bool mode)
        {
            MainForm mainForm = (MainForm)Owner;
            HistoryManager historyManager = mainForm.historyManager;
            if (mainForm.isSearching())
            {
                // Search results combine both lists into one flat list, so the mode buttons are
                // hidden and the filter title is shown instead.
                targetList = makeFlatList();
                ToHistoryBtn.Hide();
                ToSnippetBtn.Hide();
                filterLabel.Text = mainForm.getFilterTitle();
                filterLabel.Show();
            }
            else
            {
                nowMode = mode;
                if (mode)
                {
                    ToHistoryBtn.Image = AwesomeClip.Properties.Resources.RirekiOn;
                    ToSnippetBtn.Image = AwesomeClip.Properties.Resources.TeikeiOff;
                    targetList = historyManager.historyList;
                }
                else
                {
                    ToHistoryBtn.Image = AwesomeClip.Properties.Resources.RirekiOff;
                    ToSnippetBtn.Image = AwesomeClip.Properties.Resources.TeikeiOn;
                    targetList = historyManager.snippetList;
                }
                ToHistoryBtn.Show();
                ToSnippetBtn.Show();
                filterLabel.Hide();
            }
            // The rebuild must follow the targetList assignment, and it resets the selection to
            // the first entry.
            makeSliderPanel();
            sliderPanel.Focus();
        }

        /// <summary>
        /// Builds the search list: history entries first, then snippet entries, with each snippet
        /// folder expanded in place. Only entries passing the owner's isShowObject filter are kept.
        /// The entries themselves are modified: TempLabel and, for snippets, Target are written
        /// onto the shared HistoryData objects.
        /// </summary>
        private List<object> makeFlatList()
        {
            MainForm mainForm = (MainForm)Owner;
            HistoryManager historyManager = mainForm.historyManager;
            List<object> tempList = new List<object>();
            foreach (var obj in historyManager.historyList.Select((obj, index) => new { obj, index }))
            {
                HistoryData hisData = (HistoryData)obj.obj;
                if (mainForm.isShowObject(hisData))
                {
                    // TempLabel is the caption makeSliderPanel shows under each thumbnail while
                    // searching.
                    hisData.TempLabel = hisData.Label;
                    tempList.Add(hisData);
                }
            }
            // Sorting runs before the walk, so snippet results follow the manager's sorted order.
            historyManager.sortSnippetList();
            foreach (var obj in historyManager.snippetList.Select((obj, index) => new { obj, index }))
            {
                // Folders are recognised by comparing ToString() with the full type name. Empty
                // folders add nothing to the list.
                if (obj.obj.ToString() == "AwesomeClip.FolderData")
                {
                    FolderData fData = (FolderData)obj.obj;
                    if (fData.Items.Count > 0)
                    {
                        makeFolderItemsFlat(ref mainForm, fData, ref tempList);
                    }
                    continue;
                }
                HistoryData hisData = (HistoryData)obj.obj;
                if (mainForm.isShowObject(hisData))
                {
                    // Top-level snippets get a fixed prefix, and their Target is set to "snippet"
                    // so they can be told apart from history entries.
                    hisData.TempLabel = "定型文/" + hisData.Label;
                    hisData.Target = "snippet";
                    tempList.Add(hisData);
                }
            }
            return tempList;
        }

        /// <summary>
        /// Appends one folder's visible items with the caption "folder label/trimmed item label".
        /// Every item is cast to HistoryData, so a folder's items must be entries, not nested
        /// folders.
        /// </summary>
        private void makeFolderItemsFlat(ref MainForm mainForm, FolderData folder, ref List<object> tempList)
        {
            HistoryManager historyManager = mainForm.historyManager;
            string folderTitle = folder.Label;
            foreach (var obj in folder.Items.Select((obj, index) => new { obj, index }))
            {
                HistoryData hisData = (HistoryData)obj.obj;
                if (mainForm.isShowObject(hisData))
                {
                    hisData.TempLabel = folderTitle + "/" + historyManager.labelTrim(hisData.Label);
                    hisData.Target = "snippet";
                    tempList.Add(hisData);
                }
            }
        }

        /// <summary>
        /// Runs once when the form first loads. Later openings go through the hidden instance, not
        /// through Load again.
        /// </summary>
        private void ImageSlider_Load(object sender, EventArgs e)
        {
            Console.WriteLine("sliderLoad");
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            BtnInit();

            // Needed because all entries live inside the panel, which scrolls once they overflow
            // the strip.
            sliderPanel.AutoScroll = true;
            sliderPanel.PreviewKeyDown += new PreviewKeyDownEventHandler(this.sliderPanel_PreviewKeyDown);
            this.Controls.Add(sliderPanel);

            showImagesMenu();
        }

        /// <summary>
        /// Resets the selection, applies the owner's show/hide settings, sizes and places the
        /// strip, fills it and brings it to the front with focus.
        /// </summary>
        private void showImagesMenu()
        {
            selectedIndex = 0;
            var settingData = ((MainForm)Owner).settingData;
            if (settingData.NotShowHistoryInSlider | settingData.NotShowSnippetInSlider)
            {
                ToHistoryBtn.Hide();
                ToSnippetBtn.Hide();
                // If both flags are set, the second assignment wins, so snippet mode is used.
                if (settingData.NotShowSnippetInSlider) nowMode = true;
                if (settingData.NotShowHistoryInSlider) nowMode = false;
            }
            else
            {
                ToHistoryBtn.Show();
                ToSnippetBtn.Show();
            }

            Console.WriteLine("");
            Console.WriteLine("showImagesMenu");
            // Must run before ModeChange, because makeSliderPanel lays out boxes using sliderSize
            // and pictureBoxSize.
            calcSliderSize();
            this.StartPosition = FormStartPosition.Manual;
            this.WindowState = FormWindowState.Normal;
            ModeChange(nowMode);
            this.Show();
            this.Activate();
            sliderPanel.Focus();
        }

        private void makeSliderPanel()
        {
            selectedIndex = 0;
            this.SuspendLayout();
            // The removed boxes and labels are disposed, so their handles do not pile up with
            // each rebuild. Thumbnails stay, since a PictureBox does not dispose its Image.
            List<Control> oldControls = sliderPanel.Controls.Cast<Control>().ToList();
            sliderPanel.Controls.Clear();
            oldControls.ForEach(control => control.Dispose());

            MainForm mainForm = (MainForm)Owner;
            SettingData settingData = mainForm.getSettingData();
            foreach (var obj in targetList.Select((obj, index) => new { obj, index }))
            {
                // Caps the number of boxes at SliderShowMax. With a cap of 5, indexes 0 to 4 are
                // built and the loop stops at 5. A cap of 0 builds nothing.
                if (settingData.SliderShowMax - 1 < obj.index)
                {
                    break;
                }

                var picBox = new SliderPictureBox();
                picBox.TargetIndex = obj.index;
                // Folders show a fixed icon with their label underneath. The return entry that
                // selectAction places first in a folder view shows its own icon.
                if (obj.obj.ToString() == "AwesomeClip.FolderData")
                {
                    picBox.Image = AwesomeClip.Properties.Resources.FolderIcon;
                    FolderData folderData = (FolderData)obj.obj;
                    Label folderLabel = new Label();
                    folderLabel.BackColor = Color.Black;
                    folderLabel.ForeColor = Color.White;
                    folderLabel.Padding = new Padding(4);
                    folderLabel.Text = folderData.Label;
                    setFolderLetterPos(ref folderLabel, obj.index);
                    sliderPanel.Controls.Add(folderLabel);
                }
                else if (obj.obj.ToString() == "AwesomeClip.ReturnObject")
                {
                    picBox.Image = AwesomeClip.Properties.Resources.ReturnWhite;
                }
                else
                {
                    HistoryData hisData = (HistoryData)obj.obj;
                    // Without a thumbnail, a white label inset 10 pixels on each side shows the
                    // entry's text inside the box.
                    if (hisData.Thumbnail != null) picBox.Image = hisData.Thumbnail;
                    else
                    {
                        Label label = new Label();
                        label.BackColor = Color.White;
                        label.Width = pictureBoxSize - 20;
                        label.Height = pictureBoxSize - 20;
                        label.Top = 10;
                        label.Left = 10;
                        label.Padding = new Padding(10);
                        label.Text = hisData.Text;
                        // The label covers most of the box, so its clicks are routed to imageClick
                        // too, which maps them back to the parent box.
                        label.Click += new EventHandler(imageClick);
                        picBox.Controls.Add(label);
                    }
                    // Captions under thumbnails appear only in search results, where entries from
                    // both lists are mixed together.
                    if (mainForm.isSearching())
                    {
                        Label captionLabel = new Label();
                        captionLabel.Width = pictureBoxSize - 20;
                        captionLabel.BackColor = Color.Black;
                        captionLabel.ForeColor = Color.White;
                        captionLabel.Padding = new Padding(4);
                        captionLabel.Text = hisData.TempLabel;
                        setFolderLetterPos(ref captionLabel, obj.index);
                        sliderPanel.Controls.Add(captionLabel);
                    }
                }
                picBox.SizeMode = PictureBoxSizeMode.Zoom;
                picBox.Width = pictureBoxSize;
                picBox.Height = pictureBoxSize;
                picBox.Click += new EventHandler(imageClick);
                // selectedIndex was just reset to 0, so only the first box gets the border.
                if (selectedIndex == obj.index)
                {
                    picBox.BorderStyle = BorderStyle.FixedSingle;
                }
                setPictureBoxPos(ref picBox, obj.index);
                sliderPanel.Controls.Add(picBox);
            }
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Boxes are spaced pictureBoxSize + 20 apart along the strip, with a 20-pixel lead. With
        /// pictureBoxSize 293, index 2 sits at 20 + 313*2 = 646. Any SliderPos other than 0 to 4
        /// leaves the box at its default position.
        /// </summary>
        private void setPictureBoxPos(ref SliderPictureBox picbox, int index)
        {
            switch (((MainForm)Owner).getSettingData().SliderPos)
            {
                case 0:
                case 1:
                case 4:
                    picbox.Left = 20 + (pictureBoxSize + 20) * index;
                    picbox.Top = sliderSize / 8;
                    break;
                case 2:
                case 3:
                    picbox.Top = 20 + (pictureBoxSize + 20) * index;
                    picbox.Left = sliderSize / 8;
                    break;
            }
        }

        /// <summary>
        /// Places a 20-pixel-high caption directly after box number index, using the same spacing
        /// as setPictureBoxPos.
        /// </summary>
        private void setFolderLetterPos(ref Label label, int index)
        {
            switch (((MainForm)Owner).getSettingData().SliderPos)
            {
                case 0:
                case 1:
                case 4:
                    label.Left = 20 + (pictureBoxSize + 20) * index;
                    label.Top = sliderSize / 8 + pictureBoxSize;
                    break;
                case 2:
                case 3:
                    label.Top = 20 + (pictureBoxSize + 20) * index + pictureBoxSize;
                    label.Left = sliderSize / 8;
                    break;
            }
            label.Height = 20;
        }

        /// <summary>
        /// SliderSize 0, 1 or 2 divides the screen edge by 3, 4 or 5, and vertical strips divide by
        /// 2 more. Example for a horizontal strip on a 1080-pixel-high screen with SliderSize 0:
        /// sliderSize = 1080/3 + 30 = 390, and pictureBoxSize = 390 - 97 = 293.
        /// </summary>
        private void calcSliderSize()
        {
            SettingData settingData = ((MainForm)Owner).getSettingData();
            int targetSize = 0;
            int division = 3;
            int sliderWidth = 0;
            int sliderHeight = 0;
            switch (settingData.SliderSize)
            {
                case 0:
                    division = 3;
                    break;
                case 1:
                    division = 4;
                    break;
                case 2:
                    division = 5;
                    break;
            }
            switch (settingData.SliderPos)
            {
                case 0:
                case 1:
                case 4:
                    targetSize = Screen.PrimaryScreen.Bounds.Height;
                    horizontal = true;
                    break;
                case 2:
                case 3:
                    targetSize = Screen.PrimaryScreen.Bounds.Width;
                    division = division + 2;
                    horizontal = false;
                    break;
            }
            // Integer division throughout. A thumbnail is about three quarters of the strip's
            // thickness.
            sliderSize = targetSize / division + 30;
            pictureBoxSize = sliderSize - sliderSize / 4;
            switch (settingData.SliderPos)
            {
                case 0:
                case 1:
                case 4:
                    sliderWidth = Screen.PrimaryScreen.WorkingArea.Width;
                    sliderHeight = sliderSize;
                    break;
                case 2:
                case 3:
                    sliderWidth = sliderSize;
                    sliderHeight = Screen.PrimaryScreen.WorkingArea.Height;
                    break;
            }
            this.Size = new Size(sliderWidth, sliderHeight);
            sliderPanel.Width = sliderWidth;
            sliderPanel.Height = sliderHeight;
            this.Top = 0;
            this.Left = 0;
            // Position 0 docks to the bottom, 4 centres vertically, 3 docks right, and 1 and 2
            // stay at the top-left corner.
            switch (settingData.SliderPos)
            {
                case 0:
                    this.Top = Screen.PrimaryScreen.WorkingArea.Height - sliderSize;
                    break;
                case 4:
                    this.Top = (Screen.PrimaryScreen.WorkingArea.Height - sliderSize) / 2;
                    break;
                case 3:
                    this.Left = Screen.PrimaryScreen.WorkingArea.Width - sliderSize;
                    break;
            }
            if (horizontal)
            {
                // Only horizontal strips reach here, where division can only be 3, 4 or 5. Smaller
                // strips get smaller buttons.
                switch (division)
                {
                    case 3:
                        BtnAdjust(99, 22, 20, 14, 5);
                        break;
                    case 4:
                        BtnAdjust(99, 22, 20, 9, 5);
                        break;
                    case 5:
                        BtnAdjust(80, 18, 20, 8, 5);
                        break;
                }
            }
            else
            {
                // Places the buttons near the bottom edge, using the button height as it is before
                // BtnAdjustVertical resizes it.
                BtnAdjustVertical(sliderHeight - ToHistoryBtn.Height, 5);
            }
        }

        /// <summary>
        /// Only thumbnail text labels and the boxes themselves carry this handler, so a Label
        /// sender's Parent is the SliderPictureBox.
        /// </summary>
        private void imageClick(object sender, EventArgs e)
        {
            SliderPictureBox picbox = null;
            if (sender.GetType().ToString() == "System.Windows.Forms.Label")
            {
                picbox = (SliderPictureBox)((Label)sender).Parent;
            }
            else
            {
                picbox = ((SliderPictureBox)sender);
            }
            selectAction(picbox.TargetIndex);
        }

        /// <summary>
        /// リターンキーとエスケープキーとスライダー移動
        /// </summary>
        private void sliderPanel_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Setting IsInputKey makes these keys count as input for the panel instead of dialog
            // navigation. Arrow keys act only along the strip's own axis.
            switch (e.KeyCode)
            {
                case Keys.Up:
                    e.IsInputKey = true;
                    if (!horizontal) sliderMovePos(false);
                    break;
                case Keys.Left:
                    e.IsInputKey = true;
                    if (horizontal) sliderMovePos(false);
                    break;
                case Keys.Right:
                    e.IsInputKey = true;
                    if (horizontal) sliderMovePos(true);
                    break;
                case Keys.Down:
                    e.IsInputKey = true;
                    if (!horizontal) sliderMovePos(true);
                    break;
                case Keys.Tab:
                    e.IsInputKey = true;
                    // Tab always moves forward, whatever the orientation.
                    sliderMovePos(true);
                    break;
                case Keys.Escape:
                    this.Hide();
                    break;
                case Keys.Return:
                    e.IsInputKey = true;
                    // On an empty list selectedIndex can be -1, which selectAction rejects.
                    selectAction(selectedIndex);
                    break;
            }
        }

        /// <summary>
        /// Acts on targetList[index]: a folder opens, the return entry goes back, and any other
        /// entry is pasted. Indexes outside the list are ignored.
        /// </summary>
        private void selectAction(int index)
        {
            if (index < 0 || index >= targetList.Count) return;
            if (targetList[index].ToString() == "AwesomeClip.FolderData")
            {
                List<object> folderList = new List<object>();
                // The return entry is placed at index 0, so after the rebuild resets the selection
                // it starts out highlighted.
                folderList.Add(new ReturnObject());
                folderList.AddRange(((FolderData)targetList[index]).Items);
                targetList = folderList;
                makeSliderPanel();
                sliderPanel.Focus();
            }
            else if (targetList[index].ToString() == "AwesomeClip.ReturnObject")
            {
                // Goes back to the snippet list, where folders come from, rather than to the mode
                // that was active before.
                ModeChange(false);
            }
            else
            {
                // The slider is hidden before the owner's pasteAction runs.
                this.Hide();
                ((MainForm)Owner).pasteAction((HistoryData)targetList[index]);
            }
        }

        /// <summary>
        /// Moves the selection one step and wraps at both ends within the shown range min(count,
        /// SliderShowMax). With 10 entries and a cap of 5, forward from 4 goes to 0 and back from 0
        /// goes to 4.
        /// </summary>
        private void sliderMovePos(bool direction)
        {
            SettingData setting = ((MainForm)Owner).getSettingData();
            _slideDirection = direction;
            if (direction)
            {
                if (selectedIndex < targetList.Count - 1
                    && selectedIndex < setting.SliderShowMax - 1) selectedIndex++;
                else selectedIndex = 0;
            }
            else
            {
                if (selectedIndex > 0) selectedIndex--;
                else selectedIndex = Math.Min(targetList.Count, setting.SliderShowMax) - 1;
            }
            var index = 0;
            // Only SliderPictureBox controls are counted, skipping labels, so the nth box matches
            // entry n.
            foreach (object obj in sliderPanel.Controls)
            {
                if (obj.GetType().ToString() == "AwesomeClip.SliderPictureBox")
                {
                    if (selectedIndex == index) ((SliderPictureBox)obj).BorderStyle = BorderStyle.FixedSingle;
                    else ((SliderPictureBox)obj).BorderStyle = BorderStyle.None;
                    index++;
                }
            }
            setSliderPos();
        }

        /// <summary>
        /// Scrolls so the selected box sits at the strip's 20-pixel lead. The step pictureBoxSize +
        /// 20 matches the spacing used in setPictureBoxPos.
        /// </summary>
        private void setSliderPos()
        {
            var currentX = sliderPanel.AutoScrollPosition.X;
            var currentY = sliderPanel.AutoScrollPosition.Y;
            if (horizontal)
            {
                sliderPanel.AutoScrollPosition = new Point((pictureBoxSize + 20) * selectedIndex, currentY);
            }
            else
            {
                sliderPanel.AutoScrollPosition = new Point(currentX, (pictureBoxSize + 20) * selectedIndex);
            }
        }

        /// <summary>
        /// Clicking anywhere outside the strip dismisses it.
        /// </summary>
        private void ImageSlider_Deactivate(object sender, EventArgs e)
        {
            this.Hide();
        }

        private void ImageSlider_Activated(object sender, EventArgs e)
        {
            sliderPanel.Focus();
        }

        /// <summary>
        /// Disposes the component container when it is set, then lets the base form dispose its
        /// child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the form's basic properties and icon, and connects the Activated, Deactivate and
        /// Load handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ImageSlider));
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(284, 262);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "ImageSlider";
            this.Text = "Form2";
            this.Activated += new EventHandler(this.ImageSlider_Activated);
            this.Deactivate += new EventHandler(this.ImageSlider_Deactivate);
            this.Load += new EventHandler(this.ImageSlider_Load);
            this.ResumeLayout(false);
        }
    }
}

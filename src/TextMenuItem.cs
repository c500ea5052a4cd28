using System;
using System.Windows.Forms;

namespace AwesomeClip {
    /// <summary>
    /// The ContextMenuStrip item that has extra members.
    ///
    /// The TargetIndex and TargetSource points to the image
    /// that is represented by this item.
    ///
    /// Used in creating item lists in contexts like recent history.
    /// </summary>
    public class TextMenuItem : ToolStripMenuItem {
        /// <summary>
        /// Get or set the Item(file) number in the folder.
        /// </summary>
        public int TargetIndex {
            get { return this._targetIndex; }
            set { this._targetIndex = value; }
        }

        /// <summary>
        /// Get or set the Item folder's full path name.
        /// </summary>
        public String TargetSource {
            get { return this._targetSource; }
            set { this._targetSource = value; }
        }

        /// <summary>
        /// Get or set the index of the Item's folder in the folders list.
        /// </summary>
        public int TargetFolderIndex {
            get { return this._targetFolderIndex; }
            set { this._targetFolderIndex = value; }
        }

        /// <summary>
        /// Defaults of -1 and "" mark an item that has no target yet. Callers should set all three
        /// members together so the folder index, path and file number stay in agreement.
        /// </summary>
        private int _targetIndex = -1;
        private int _targetFolderIndex = -1;
        /// <summary>
        /// Starts empty rather than null, so string operations on an unset item do not fail.
        /// </summary>
        private String _targetSource = "";
    }
}

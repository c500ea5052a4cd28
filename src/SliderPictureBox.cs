using System;
using System.Windows.Forms;

namespace AwesomeClip {
    /// <summary>
    /// A preview picture that remembers the item it shows. -1 in either index and an empty
    /// TargetSource mean it points to nothing yet.
    /// </summary>
    class SliderPictureBox: PictureBox {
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
        /// Starts at -1 so that an unset target is never mistaken for the first item or folder.
        /// </summary>
        private int _targetIndex = -1;
        private int _targetFolderIndex = -1;
        private String _targetSource = "";
    }
}

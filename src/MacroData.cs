/*
 * Serializable recorded macro: a label for the menu plus the key sequence that SendKeys replays.
 */
using System;

namespace AwesomeClip {
    //操作記録
    [Serializable]
    public class MacroData {
        //名前（ラベル）
        string _label;
        public string Label {
            get { return _label; }
            set { _label = value; }
        }

        //記録したキー操作（SendKeys形式）
        string _keys;
        public string Keys {
            get { return _keys; }
            set { _keys = value; }
        }
    }
}

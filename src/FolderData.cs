/*
 * Serializable folder of snippets: a display label plus an untyped item list, which may hold a mix
 * of object types such as HistoryData entries.
 */
using System;
using System.Collections.Generic;

namespace AwesomeClip {
    //定型文フォルダ
    [Serializable]
    public class FolderData {
        //フォルダ名
        string _label;
        public string Label {
            get { return _label; }
            set { _label = value; }
        }

        //フォルダ内の定型文
        List<object> _items = new List<object>();
        public List<object> Items {
            get { return _items; }
            set { _items = value; }
        }
    }
}

/*
 * Pairs an integer key with display text for combo box items.
 */
namespace AwesomeClip {
    //コンボボックスの項目（キーと表示文字列）
    public class KeyValueObject {
        int _key;
        public int Key {
            get { return _key; }
            set { _key = value; }
        }

        string _value;
        public string Value {
            get { return _value; }
            set { _value = value; }
        }

        public KeyValueObject(int key, string value) {
            _key = key;
            _value = value;
        }

        /// <summary>
        /// Returning only the text makes a ComboBox show the value and not the key.
        /// </summary>
        public override string ToString() {
            return _value;
        }
    }
}

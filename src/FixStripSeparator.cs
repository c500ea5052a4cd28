using System.Windows.Forms;

namespace AwesomeClip {
    //メニューの作り直す部分と固定項目との区切り
    public class FixStripSeparator : ToolStripSeparator {
    }
}

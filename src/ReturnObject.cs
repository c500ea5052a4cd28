namespace AwesomeClip {
    //スライダーのフォルダ内で「戻る」を表す
    public class ReturnObject {
    }
}

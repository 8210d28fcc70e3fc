/// <summary>
/// フェードフィルター（チュートリアルのキャスト選択画面用）。動きは FadeCtrl と同じ。
/// </summary>
public class FadeCtrl2 : FadeCtrl
{
}

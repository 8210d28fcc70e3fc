using UnityEngine;

/// <summary>
/// Receives the drag steps of a DECK_POSITION thumbnail: press, edge, drag, release, and the end of
/// a swap.
/// </summary>
public interface CardThumbnailMoveInterface
{
	void onPressCardThumbnailMove(int _idx, GameObject _obj);
	void onEdgeCardThumbnailMove(int _idx, CardData _data, Vector3 _pos);
	void onDragCardThumbnailMove(int _idx, CardData _data, Vector3 _pos);
	void onReleaseCardThumbnailMove(int _idx, CardData _data, Vector3 _pos);
	void onFinishCardThumnailMove(int _idx, CardData _data);
}

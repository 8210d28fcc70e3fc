/// <summary>
/// Lets the owner of a card thumbnail react to a press or a hold. Returning true plays the
/// thumbnail's select sound.
/// </summary>
public interface CardThumbnailInterface
{
	bool onPressCardThumbnail(int _idx, CardData _data);
	bool onHoldCardThumbnail(int _idx, CardData _data);
}

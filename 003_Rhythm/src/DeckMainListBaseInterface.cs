/// <summary>
/// Receives an accepted new name for a deck frame.
/// </summary>
public interface DeckMainListBaseInterface
{
	void onPressOpenDeckRename(CardDeckFrame _frame, string _name);
}

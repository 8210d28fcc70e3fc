using UnityEngine;

/// <summary>
/// Newbie card debut on the event top: once shown, it plays the story scene of the card set by
/// SetNewbieCard, then reloads the event top.
/// </summary>
public class EventAllTopCardNewbieMain : MonoBehaviour, CardNewbieSceneInterface
{
	public CardNewbieScene cardNewbieScenePrefab;

	private CardData m_cardData;

	private CardNewbieScene m_cardNewbieScene;

	public void SetNewbieCard(CardData _cardData)
	{
		m_cardData = _cardData;
	}

	private void OnEnable()
	{
		if (m_cardData == null || m_cardNewbieScene != null)
		{
			return;
		}
		GameObject obj = (GameObject)Object.Instantiate(cardNewbieScenePrefab.gameObject);
		m_cardNewbieScene = obj.GetSafeComponent<CardNewbieScene>();
		m_cardNewbieScene.transform.parent = transform;
		m_cardNewbieScene.transform.localPosition = Vector3.zero;
		m_cardNewbieScene.transform.localScale = Vector3.one;
		m_cardNewbieScene.Init(m_cardData);
		m_cardNewbieScene.SetCardNewbieSceneInterface(this);
		m_cardNewbieScene.CallStartScene();
		m_cardNewbieScene.gameObject.SetActive(true);
	}

	public void OnStorySceneStart()
	{
	}

	public void OnStorySceneFinish()
	{
		Object.Destroy(m_cardNewbieScene.gameObject);
		m_cardNewbieScene = null;
		m_cardData = null;
		Application.LoadLevel("EventAllTop");
	}
}

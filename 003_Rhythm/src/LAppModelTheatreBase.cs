using UnityEngine;
using System.Collections;

/// <summary>
/// The canvas object of one Live2D character: it holds the LAppModelTheatre, loads it, runs it
/// every frame and draws it with the object's transform. Its CriAtomSource plays the voice.
/// </summary>
public class LAppModelTheatreBase : MonoBehaviour
{
	private LAppModelTheatre	m_model		= null;
	private CriAtomSource		m_voice		= null;

	public LAppModelTheatre GetModel()
	{
		return m_model;
	}

	public bool isInitialized()
	{
		return m_model != null && m_model.isInitialized();
	}

	/// <summary>
	/// Replaces the model. The new one is returned by GetModel at once but loads on the next frame,
	/// so isInitialized stays false until then.
	/// </summary>
	public void SetModel(string _name)
	{
		ModelDispose();
		m_model = new LAppModelTheatre(GetVoice());
		StartCoroutine(LoadModel(m_model, _name));
	}

	/// <summary>Replaces the model with a still card cut, loaded at once.</summary>
	public void SetCardCut(string _name)
	{
		ModelDispose();
		m_model = new LAppModelTheatre(GetVoice());
		m_model.Load(_name, true);
	}

	private IEnumerator LoadModel(LAppModelTheatre _model, string _name)
	{
		yield return null;
		// A model disposed or replaced while waiting is not loaded.
		if (m_model == _model)
		{
			_model.Load(_name, false);
		}
	}

	private CriAtomSource GetVoice()
	{
		if (m_voice == null)
		{
			m_voice = gameObject.GetComponent<CriAtomSource>();
			if (m_voice == null)
			{
				m_voice = gameObject.AddComponent<CriAtomSource>();
				m_voice.use3dPositioning = false;
			}
		}
		return m_voice;
	}

	/// <summary>The profile motion can start once the model is up and neither it nor a voice is playing.</summary>
	public bool CanPlayProfAnimation()
	{
		return isInitialized() && !m_model.IsPlayingMotionGroup(LAppModelTheatre.MOTION_GROUP_PROF) && !m_model.isVoicePlaying();
	}

	public void PlayProfAnimation()
	{
		m_model.StartMotionGroup(LAppModelTheatre.MOTION_GROUP_PROF, LAppModelTheatre.PRIORITY_FORCE);
	}

	/// <summary>Plays a voice with lip sync at the given bias.</summary>
	public void SetVoice(string _sheet, string _name, float _lipbias)
	{
		if (m_model == null)
		{
			return;
		}
		m_model.SetVoice(_sheet, _name, 1.0f);
		m_model.lipsyncBias = _lipbias;
		m_model.setLipSync(true);
		m_model.PlayVoice();
	}

	public void ModelDispose()
	{
		if (m_model != null)
		{
			m_model.Release();
			m_model = null;
		}
	}

	void Update()
	{
		if (m_model != null)
		{
			m_model.Update();
		}
	}

	void LateUpdate()
	{
		if (m_model != null)
		{
			m_model.Draw(transform.localToWorldMatrix, gameObject.layer);
		}
	}

	void OnDestroy()
	{
		ModelDispose();
	}
}

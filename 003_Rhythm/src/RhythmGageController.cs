[UnityEngine.AddComponentMenu("Rendering/SetRenderQueue")]
public class RhythmGageController : UnityEngine.MonoBehaviour
{
	[UnityEngine.SerializeField]
	protected int[] m_queues = new int[]
	{
		3000,
	};
	private UnityEngine.GameObject[] m_gage = new UnityEngine.GameObject[2];
	protected void Awake()
	{
	}
}

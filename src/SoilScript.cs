using UnityEngine;

public class SoilScript : MonoBehaviour
{
	public GameObject Part; public bool IsExpo;
	// Start is called before the first frame update
	void Start()
	{
		IsExpo = false;
	}

	// Update is called once per frame
	void Update()
	{

	}

	/// <summary>
	/// The spawned Part is removed after 3 seconds. Destroy takes effect at end of frame, so two
	/// calls in one frame spawn two Parts.
	/// </summary>
	public void AddPart()
	{
		IsExpo = true;
		GameObject go = Instantiate(Part, transform.position, Quaternion.identity);
		Destroy(go, 3);

		Destroy(gameObject);
	}
}

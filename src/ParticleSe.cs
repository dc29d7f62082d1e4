using UnityEngine;

public class ParticleSe : MonoBehaviour
{
	public string path = string.Empty;
	public bool path_minibattle;
	// Use this for initialization
	void Start ()
	{
		GameData gd = GameObject.Find("GameData").GetComponent<GameData>();
		string p = path;
		if(path_minibattle)
		{
			// Builds the sound path from the inspector path, under the minibattle folder when the
			// flag is set.
			p="sound/se/minibattle/"+p;
		}
		else
		{
			p="sound/se/"+p;
		}

		gd.s.se(p);

	}
	
	// Update is called once per frame
	void Update ()
	{

	}
}

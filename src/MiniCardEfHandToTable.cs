/*
 * Slides a UI card each frame toward the table marker at speed units per second, then snaps it
 * there and removes this component so the movement stops.
 */
using UnityEngine;

public class MiniCardEfHandToTable : MonoBehaviour {
	public RectTransform rect_pos_table;
	public GameObject ob_layer_table;

	private bool move_on;
	private RectTransform rect;
	// Use this for initialization
	void Start () {
		rect = gameObject.GetComponent<RectTransform> ();
		move_on = true;
	}
	
	// Update is called once per frame
	void Update () {
		move ();
	}

	public float speed = 1000;

	void move(){
		if (!move_on) {
			return;
		}
		rect.position = Vector3.MoveTowards (rect.position, rect_pos_table.position, speed * Time.deltaTime);
		if (Vector3.Distance (rect.position, rect_pos_table.position) < 0.01f) {
			rect.position = rect_pos_table.position;
			// Destroys only this component, not the card object.
			Destroy (this);
		}
	}
}

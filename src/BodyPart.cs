/*
 * Gives a body piece a random sprite and pushes it with a random upward force.
 */
using UnityEngine;

public class BodyPart : MonoBehaviour {

	public Sprite[] bodys;
	
	public SpriteRenderer sr;
	public Rigidbody2D r2;

	public void SetUpBody()
	{
		int xForce = Random.Range(-200,200);
		int yForce =Random.Range(200,400);
		// An empty bodys array makes this index 0 and throws.
		int index = Random.Range(0, bodys.Length);
		sr.sprite = bodys[index];
	
		r2.AddForce(new Vector2(xForce, yForce));
	}
}

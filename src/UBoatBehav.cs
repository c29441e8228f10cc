/*
 * Handles enemy bomb hits on this object. On trigger contact with a visible object tagged
 * enemyBomb, it destroys the bomb and runs Dead. Dead plays a blast attached to this object for
 * 0.42 seconds, then reports the hit to GameManager.
 */
using UnityEngine;
using System.Collections;
public class UBoatBehav : MonoBehaviour
{
	public int _score;
	string _blastAsset = "blast/blast";
	void OnTriggerEnter2D(Collider2D col)
	{
		// Bombs whose sprite is disabled do not count as hits.
		if (col.gameObject.CompareTag("enemyBomb") && col.gameObject.GetComponent<SpriteRenderer>().enabled) 
		{
			Destroy(col.gameObject);
			StartCoroutine(Dead());
		}
	}
	IEnumerator Dead()
	{
		GameObject blast = GameObject.Instantiate(Resources.Load<GameObject>(_blastAsset));
		blast.transform.parent = transform;
		blast.transform.localPosition = Vector3.zero;
		AudioSystem.PlayEffect("sound/blash");
		yield return new WaitForSeconds (0.42f);
		Destroy (blast);

		// The life is lost only after the blast finishes, so a fatal hit calls GameOver 0.42
		// seconds after impact.
		GameManager.getInstance ().Hitted ();
	}
}

using UnityEngine;
using System.Collections;
public class UBoatBehav : MonoBehaviour
{
	public int _score;
	string _blastAsset = "blast/blast";
	GameObject _blast;
	void OnTriggerEnter2D(Collider2D col)
	{
		// Only a visible enemy bomb counts. The bomb is removed at once, and the life is lost
		// after the 0.42 s blast.
		if (col.gameObject.CompareTag("enemyBomb") && col.gameObject.GetComponent<SpriteRenderer>().enabled) 
		{
			Destroy(col.gameObject);
			StartCoroutine(Dead());
		}
	}
	IEnumerator Dead()
	{
		_blast = GameObject.Instantiate(Resources.Load<GameObject>(_blastAsset));
		_blast.transform.parent = transform;
		_blast.transform.localPosition = Vector3.zero;
		AudioSystem.PlayEffect("sound/blash");
		yield return new WaitForSeconds (0.42f);
		Destroy (_blast);

		GameManager.getInstance ().Hitted ();
	}
}

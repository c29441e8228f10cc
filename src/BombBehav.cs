/*
 * When two bombs touch, this one hides its sprite, destroys the other, shows a blast with the hit
 * sound, and removes itself after 0.42 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BombBehav : MonoBehaviour {

    GameObject _blast;
    string _blastAsset = "blast/blast";

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.CompareTag("bomb"))
        {
            // Hiding the sprite at once leaves only the blast visible during the delay.
            gameObject.GetComponent<SpriteRenderer>().enabled = false;
            Destroy(col.gameObject);
            StartCoroutine(Dead());
        }

    }


    IEnumerator Dead()
    {
        _blast = Instantiate(Resources.Load<GameObject>(_blastAsset));
        _blast.transform.parent = transform;
        _blast.transform.localPosition = Vector3.zero;
        AudioSystem.PlayEffect("sound/hitbomb");

        yield return new WaitForSeconds(0.42f);
        Destroy(_blast);

        Destroy(gameObject);
    }
}

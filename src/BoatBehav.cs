/*
 * Enemy boat: a bomb hit shows a blast, plays the death animation, then destroys the boat and
 * awards its score, while ramming another enemy boat kills both after 0.75 seconds. On destruction
 * it frees its slot in its spawn lane.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoatBehav : MonoBehaviour
{
    public int _score;
    public int _depth;
    GameObject _blast;
    string _blastAsset = "blast/blast";

    void Start()
    {
        SpriteRenderer sp = GetComponent<SpriteRenderer>();
        sp.sortingOrder = _depth;

    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.CompareTag("bomb"))
        {
            Destroy(col.gameObject);
            StartCoroutine(Dead());
        }

        if (col.gameObject.CompareTag("enemyBoat"))
        {
            gameObject.GetComponent<Animator>().SetTrigger("dead");
            col.gameObject.GetComponent<Animator>().SetTrigger("dead");
            StartCoroutine(AllDead(col.gameObject));
        }
    }

    IEnumerator AllDead(GameObject other)
    {
        yield return new WaitForSeconds(0.75f);

        Destroy(other);
        Destroy(gameObject);
    }

    IEnumerator Dead()
    {
        _blast = Instantiate(Resources.Load<GameObject>(_blastAsset));
        _blast.transform.parent = transform;
        _blast.transform.localPosition = Vector3.zero;
        // One above the boat's own order, so the blast draws over the hull.
        _blast.GetComponent<SpriteRenderer>().sortingOrder = _depth + 1;
        AudioSystem.PlayEffect("sound/blash");

        gameObject.GetComponent<Animator>().SetTrigger("dead");
        yield return new WaitForSeconds(0.42f);
        Destroy(_blast);

        yield return new WaitForSeconds(0.33f);
        Destroy(gameObject);
        // Destroy takes effect at the end of the frame, so transform.position is still valid here.
        GameManager.getInstance().AddScore(_score,transform.position);
    }

    private void OnDestroy()
    {
        // The lookup by y works because boats only move horizontally. This also runs when
        // BoatSpawn destroys a boat that left the screen.
        GameManager.getInstance()._boatSpawn.DeleteBoatByY(transform.position.y);
    }
}

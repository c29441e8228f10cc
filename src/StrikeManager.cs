/*
 * Runs enemy air strikes in waves. After five idle seconds Update picks one to three bombs and
 * calls Strike. Strike spawns a hidden bomb aimed at the player, plus a warning marker, and chains
 * itself by timer until the wave is used up. One second after each warning, the marker is removed
 * and the oldest hidden bomb is shown. Update moves the visible bombs and ends the wave once every
 * bomb is gone.
 */
using System.Collections.Generic;
using UnityEngine;
public class StrikeManager
{
    string _warning = "warning/warning";
    string _bombPath = "bomb/enemyBomb";
    const float _strikeMaxTime = 5;
    const float _bombGapTime = 1;
    const int _strikeMaxBomb = 3;
    const float _bombSpeed = 2;
    float _strikeTimer;
    bool _striking = false;
    List<GameObject> _enemyBomb;
    List<GameObject> _warnings;
    int _bombCount;
    float leftx = -3;
    float rightx = 3;
    float upy = 4;
    public StrikeManager() { }

    

    public void Init()
    {
        Clear();
        _enemyBomb = new List<GameObject>();
        _warnings = new List<GameObject>();
    }

    public void Strike()
    {
        // _bombCount is the number of bombs still to spawn in the current wave.
        _bombCount--;
        GameObject b = GameObject.Instantiate(Resources.Load<GameObject>(_bombPath));
        float p_x = UnityEngine.Random.Range(leftx, rightx);
        float p_y = upy;
        b.transform.position = new Vector2(p_x, p_y);
        // The aim is fixed at the player's position at spawn time; the bomb does not follow the
        // boat afterwards.
        Vector3 dif = (GameManager.getInstance()._player._playerObj.transform.position - b.transform.position).normalized;
        b.transform.rotation = Quaternion.FromToRotation(Vector3.up, dif);
        _enemyBomb.Add(b);

        // The bomb stays hidden, and Update does not move it, until its warning timer shows it.
        b.SetActive(false);

        //warning
        b = GameObject.Instantiate(Resources.Load<GameObject>(_warning));
        // The marker sits 90 percent of the way out from the origin: a bomb at (2.5, 4) gets a
        // warning at (2.25, 3.6).
        b.transform.position = new Vector2(p_x * 0.9f, p_y * 0.9f);
        _warnings.Add(b);

        AudioSystem.PlayEffect("sound/warning");

        //warning show bombs in coming
        new Timer().Start(1, delegate
        {
            // Every warning lasts the same second, so removing the oldest one removes the marker
            // for this strike.
            if (_warnings.Count > 0) 
            {
                GameObject.Destroy(_warnings[0]);
                _warnings.RemoveAt(0);
            }
            //bomb active
            for (int i = 0;i< _enemyBomb.Count;i++) 
            {
                // Only the first hidden bomb is shown, so bombs appear in the order they were
                // spawned.
                if (!_enemyBomb[i].activeSelf)
                {
                    _enemyBomb[i].SetActive(true);
                    break;
                }
            }
            
        });
        _striking = true;
        if (_bombCount > 0)
        {
            // The rest of the wave follows at random gaps of 1 to 1.5 seconds until _bombCount
            // reaches 0.
            new Timer().Start(UnityEngine.Random.Range(1, 1.5f), delegate
            {
                Strike();
            });
            
        }
    }

    public void Update()
    {
        //no strike include enemy bombs and wait time out to strike
        if (!_striking)
        {
            // The idle timer only counts while no wave is active, so waves never overlap.
            _strikeTimer += Time.deltaTime;
            if (_strikeTimer > _strikeMaxTime)
            {
                // The integer Range excludes its upper bound, so a wave has 1, 2 or 3 bombs.
                _bombCount = UnityEngine.Random.Range(1, _strikeMaxBomb + 1);
                _strikeTimer = 0;
                Strike();
            }
        }
        //all bomb is destroyed
        if (_enemyBomb.Count <= 0 && _bombCount<=0) 
        {
            // A wave ends only when no bombs remain in the list and none are left to spawn.
            _striking = false;
        }

        //bombs move
        for (int i = 0; i < _enemyBomb.Count; i++)
        {
            // A bomb destroyed elsewhere compares equal to null and is removed, which is how the
            // list empties and ends the wave.
            if (_enemyBomb[i] == null)
            {
                _enemyBomb.RemoveAt(i);
                i--;
            }
            else if (!_enemyBomb[i].gameObject.activeSelf)
            {
                continue;
            }
            else
            {
                Vector3 dir = _enemyBomb[i].transform.rotation * Vector3.up;
                _enemyBomb[i].transform.position = new Vector2(_enemyBomb[i].transform.position.x + dir.x * Time.deltaTime * _bombSpeed,
                    _enemyBomb[i].transform.position.y + dir.y * Time.deltaTime * _bombSpeed);
            }
        }

    }

    public void Clear()
    {
        // Before the first Init both lists are null, so Clear does nothing.
        if (_enemyBomb == null) return;
        if (_warnings == null) return;
        for (int i = 0;i < _enemyBomb.Count;i++) 
        {
            GameObject.Destroy(_enemyBomb[i]);
        }
        for (int i = 0; i < _warnings.Count; i++)
        {
            GameObject.Destroy(_warnings[i]);
        }
    }

}

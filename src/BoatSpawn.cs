/*
 * Spawns enemy boats on ten horizontal lanes and moves them across the screen. Update spawns a
 * boat every five seconds, slides each boat along its facing, and destroys boats past either edge,
 * counting them as saved. Each BoatLine tracks its boat count and entry side, so an occupied lane
 * carries traffic in one direction only. RandomXY picks the lane and side, and DeleteBoatByY
 * releases the slot when a boat is destroyed. Init must run before Update or Spawn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BoatSpawn {

    string[] _boatPath = { "boat/boat_1", "boat/boat_1" };
    float leftx = -3.8f;
    float rightx = 3.8f;
    float downy = -1f;
    const float _boatSpeed = 0.2f;
    const float _spawnMax = 5f;

    float _spawnTime;
    List<GameObject> _enemyBoat;

    const int maxLine = 10;
    const int spriteOrderDepth = 1;

    public void Init()
    {
        Clear();

        _Lines = new List<BoatLine>();
        for (int i = 0; i < maxLine; i++)
        {
            _Lines.Add(new BoatLine(downy + i * 0.5f));
        }

        _enemyBoat = new List<GameObject>();
    }

    /// <summary>
    /// Sorting order rises toward the bottom lane, so nearer boats draw on top. Index 0 (y = -1)
    /// gives 11, index 9 (y = 3.5) gives 2, and an unknown y gives 1. Exact float comparison
    /// matches because y always comes from the lane's own value.
    /// </summary>
    public int GetDepthByY(float y)
    {
        for(int i = 0; i < _Lines.Count; i++)
        {
            if(_Lines[i]._y == y)
            {
                return maxLine + 1 - i;
            }
        }
        return spriteOrderDepth;
    }


    public void DeleteBoatByY(float y)
    {
        for (int i = 0; i < _Lines.Count; i++)
        {
            if (_Lines[i]._y == y)
            {
                _Lines[i]._count--;
                // An emptied lane resets its direction to 0, so the next boat may enter from
                // either side.
                if(_Lines[i]._count<=0)
                {
                    _Lines[i]._count = 0;
                    _Lines[i]._direction = 0;
                }
            }
        }
    }

    /// <summary>
    /// The lane used last. RandomXY skips it, so two spawns in a row never share a lane, and since
    /// it starts at 0, lane 0 is skipped on the first pick.
    /// </summary>
    int _preIdx;
    List<BoatLine> _Lines;
    Vector2 RandomXY()
    {
        List<int> left = new List<int>();
        List<int> right = new List<int>();
        for (int i = 0; i < _Lines.Count; i++)
        {
            if(_preIdx == i)
            {
                continue;
            }

            // A free lane (0) is a candidate for both sides. A lane holding boats is a candidate
            // only for its own side: 1 enters from the right, -1 from the left.
            switch(_Lines[i]._direction)
            {
                case 0:
                    left.Add(i);
                    right.Add(i);
                    break;
                case 1:
                    right.Add(i);
                    break;
                case -1:
                    left.Add(i);
                    break;
                default:
                    break;
            }
        }

        //随机方向  50%概率
        int direction = UnityEngine.Random.Range(0, 100);
        int index = -1;
        int setDirection = 0;
        // Each branch falls back to the other side's list and returns Vector2.zero only when no
        // lane is available.
        if (direction<50)
        {
            if (left.Count > 0)
            {
                index = left[UnityEngine.Random.Range(0, left.Count)];
                if (_Lines[index]._count <= 0)
                {
                    setDirection = -1;
                }
            }
            else if (right.Count > 0)
            {
                index = right[UnityEngine.Random.Range(0, right.Count)];
                if (_Lines[index]._count <= 0)
                {
                    setDirection = 1;
                }
            }
            else
            {
                return Vector2.zero;
            }
        }
        else
        {
            if (right.Count > 0)
            {
                index = right[UnityEngine.Random.Range(0, right.Count)];
                if (_Lines[index]._count <= 0)
                {
                    setDirection = 1;
                }
            }
            else if (left.Count>0)
            {
                index = left[UnityEngine.Random.Range(0, left.Count)];
                if (_Lines[index]._count <= 0)
                {
                    setDirection = -1;
                }
            }
            else
            {
                return Vector2.zero;
            }
        }
     
        if (index != -1)
        {
            _Lines[index]._count++;
            if (setDirection != 0)
            {
                _Lines[index]._direction = setDirection;
            }

            float x = leftx;
            if (_Lines[index]._direction == 1)
            {
                x = rightx;
            }

            Vector2 ret = new Vector2(x, _Lines[index]._y);
            _preIdx = index;
            return ret;
        }

        return Vector2.zero;
    }

    public void Spawn()
    {
        Vector2 pos = RandomXY();
        // A real spawn point has x = ±3.8, so this matches only the no-lane result.
        if (pos.x == 0 && pos.y == 0)
        {
            return;
        }

        string res = _boatPath[UnityEngine.Random.Range(0, _boatPath.Length)];
        GameObject gb = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>(res));
        gb.transform.position = pos;
        if(pos.x > 0)
        {
            gb.transform.rotation = Quaternion.Euler(new Vector3(0,180,0));
        }

        BoatBehav bb = gb.GetComponent<BoatBehav>();
        // Score grows with lane height: y = -1 scores 1, y = 0 scores 2, and y = 3.5 scores
        // ceil(5.5) = 6.
        bb._score = Mathf.CeilToInt(pos.y + 2);
        bb._depth = GetDepthByY(pos.y);

        _enemyBoat.Add(gb);
    }

    public void Update()
    {
        _spawnTime -= Time.deltaTime;
        if (_spawnTime < 0)
        {
            _spawnTime = _spawnMax;
            Spawn();
        }

        for (int i = 0; i < _enemyBoat.Count; i++)
        {
            // Boats destroyed elsewhere (sunk or rammed) compare equal to null under Unity's
            // equality and are dropped here.
            if (_enemyBoat[i] == null)
            {
                _enemyBoat.RemoveAt(i);
                i--;
                continue;
            }

            // The removal threshold is ±4.0, the edge plus 0.2. Starting from -3.8, a boat needs
            // (4.0 + 3.8) / 0.2 = 39 seconds to cross.
            if (_enemyBoat[i].transform.position.x < leftx- _boatSpeed || _enemyBoat[i].transform.position.x > rightx+ _boatSpeed)
            {
                UnityEngine.Object.Destroy(_enemyBoat[i]);
                _enemyBoat.RemoveAt(i);
                i--;
                GameManager.getInstance().AddSaveBoat();
            }
            else
            {
                // For rotations of 0° or 180° about Y this is (±1, 0), so y never changes, which
                // DeleteBoatByY and GetDepthByY rely on.
                Vector3 direction = _enemyBoat[i].transform.rotation * Vector3.right;
                _enemyBoat[i].transform.position = new Vector2(_enemyBoat[i].transform.position.x + direction.x * Time.deltaTime * _boatSpeed,
                    _enemyBoat[i].transform.position.y + direction.y * Time.deltaTime * _boatSpeed);
                
            }
        }
    }

    public void Clear()
    {
        if(_enemyBoat == null)
        {
            return;
        }

        for (int i = 0; i < _enemyBoat.Count; i++)
        {
            UnityEngine.Object.Destroy(_enemyBoat[i]);

        }
    }

}

public class BoatLine
{
    /// <summary>
    /// _count is the number of live boats in the lane. _direction is 0 when the lane is empty,
    /// otherwise the side its boats enter from.
    /// </summary>
    public float _y;
    public int _count;
    public int _direction;

    public BoatLine(float y)
    {
        _y = y;
    }
}

/*
 * Runs the player's boat. Init spawns the boat and background with full bombs. Fire launches a
 * bomb after a short animation delay and takes one from the stock of three. Update flies launched
 * bombs along their facing, removes them when they leave the area, regains one bomb per three
 * seconds of cooldown, and sways the boat. It marks GameManager dirty whenever the HUD's bomb bars
 * need redrawing.
 */
using System.Collections.Generic;
using UnityEngine;

public class GamePlayer
{
    string _bgPath = "bg/beijing";
    string _playerPath = "player/u_boat";
    string _bombPath = "bomb/bomb";
    const float _coolDownMax = 3;
    int _bombCount;
    const int _bombMax = 3;
    const float _bombSpeed = 2;
    float _coolDown;
    int _ammor;

    public GameObject _playerObj;
    Animator _playerAnimator;
    GameObject _bgobj;
    List<GameObject> _bombInScene;
    bool _firing;
    public GamePlayer() { }

    public void Init()
    {
        // Clearing first destroys the boat, background and bombs of a previous round, so a restart
        // does not leave duplicates.
        Clear();
        _bombInScene = new List<GameObject>();
        _playerObj = GameObject.Instantiate(Resources.Load<GameObject>(_playerPath));
        _playerObj.transform.position = new Vector2(0, -4);
        _playerAnimator = _playerObj.GetComponent<Animator>();
        _bgobj = GameObject.Instantiate(Resources.Load<GameObject>(_bgPath));
        _coolDown = _coolDownMax;
        _bombCount = _bombMax;
    }

    public void Update()
    {
        //炸弹进入场地，开始移动
        for (int i = 0; i < _bombInScene.Count;i++)
        {
            // A bomb destroyed elsewhere compares equal to null, so it is dropped, and i-- keeps
            // the next entry from being skipped.
            if (_bombInScene[i] == null) 
            {
                _bombInScene.RemoveAt(i);
                i--;
            }
            else if (_bombInScene[i].transform.position.y > 6 || _bombInScene[i].transform.position.x < -4 || _bombInScene[i].transform.position.x > 4)
            {
                // Bombs above y 6 or beyond x ±4 are destroyed and forgotten.
                GameObject.Destroy(_bombInScene[i]);
                _bombInScene.RemoveAt(i);
                i--;
            }
            else 
            {
                // Each bomb flies along its own up axis at 2 units per second, keeping the heading
                // it had when launched.
                Vector3 dir = _bombInScene[i].transform.rotation * Vector3.up;
                _bombInScene[i].transform.position = new Vector2(_bombInScene[i].transform.position.x + dir.x * Time.deltaTime * _bombSpeed,
                    _bombInScene[i].transform.position.y + dir.y * Time.deltaTime * _bombSpeed);
            }
        }

        //炸弹冷却
        if (_bombCount < _bombMax)
        {
            // While the stock is below three, one bomb returns after each 3-second cooldown. The
            // dirty flag is set every frame so the HUD bar follows the countdown.
            _coolDown -= Time.deltaTime;
            if (_coolDown < 0) 
            {
                _bombCount++;
                _coolDown = _coolDownMax;

            }
            GameManager.getInstance()._dataIsDirty = true;
        }
        _totalTime += Time.deltaTime;
        // The angle in degrees is cos(2t) times 57.3, so the boat swings about ±57 degrees with a
        // period of about 3.14 seconds.
        _playerObj.transform.rotation = Quaternion.Euler(0, 0, Mathf.Cos(_totalTime * 2) * Mathf.Rad2Deg );
    }

    float _totalTime;
    public void Fire()
    {
        if (!GameManager.getInstance()._running) return;

        // _firing blocks a second shot during the 0.2-second delay, because _bombCount only drops
        // when the bomb actually spawns.
        if (_firing) return;
        if (_bombCount > 0)
        {
            _firing = true;
            _playerAnimator.SetTrigger("fire");
            new Timer().Start(0.2f, delegate
            {
                GameObject b = GameObject.Instantiate(Resources.Load<GameObject>(_bombPath));
                // The bomb starts one unit ahead of the boat along its current heading.
                b.transform.position = _playerObj.transform.position + _playerObj.transform.up;
                b.transform.rotation = _playerObj.transform.rotation;
                _bombInScene.Add(b);
                _bombCount--;
                GameManager.getInstance()._dataIsDirty = true;
                _firing = false;
            });
            AudioSystem.PlayEffect("sound/fire");
        }
        else
        {
            Debug.Log("no more bomb!");
        }
    }

    public int BombCount
    {
        get { return _bombCount; }
    }

    public float CoolDown 
    {
        // This gives cooldown progress from 0 to 1: with _coolDown at 1.5 of 3 it returns 0.5.
        get { return 1.0f - _coolDown / _coolDownMax; }
    }

    public void Clear() 
    {
        // Sway time restarts at 1, so each new round begins from the same angle.
        _totalTime = 1;
        GameObject.Destroy(_playerObj);
        GameObject.Destroy(_bgobj);
        // The list does not exist before the first Init, so only the boat and background are
        // destroyed on that call.
        if (_bombInScene == null) return;
        for (int i = 0;i<_bombInScene.Count;i++) 
        {
            GameObject.Destroy(_bombInScene[i]);
        }
    }


}

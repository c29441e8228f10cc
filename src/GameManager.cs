/*
 * Holds all game state in one lazily created singleton. Init builds or reinitializes the player,
 * boat spawner and strike manager. GameStart resets the counters and starts a three-second
 * countdown, and only after it does _running let Update drive the subsystems. Every state change
 * raises _dataIsDirty, which BattleUI redraws from and then clears. Score and game-over changes
 * also raise _gameOverDirty for the game-over window.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameManager
{

    private static GameManager _inst;
    public bool _isOver;
    public bool _running = false;
    public bool _countDowning;
    public const float _lifeMax = 3;
    public float _life;
    const float _lifeRecoverMaxTime = 10;
    float _lifeRecoverTimer;
    public bool _dataIsDirty;
    public bool _gameOverDirty;
    public GamePlayer _player;
    public BoatSpawn _boatSpawn;
    public StrikeManager _strike;
    public GameManager() { }
    public static GameManager getInstance()
    {
        if (_inst == null)
        {
            _inst = new GameManager();
        }
        return _inst;
    }

    public void Init()
    {
        if (_player == null)
        {
            _player = new GamePlayer();
        }
        _player.Init();
        if (_boatSpawn == null)
        {
            _boatSpawn = new BoatSpawn();
        }
        _boatSpawn.Init();
        if (_strike == null)
        {
            _strike = new StrikeManager();
        }
        _strike.Init();
        // Each Init creates a fresh list, so scores still waiting for a popup from the previous
        // round are dropped.
        _boatScore = new List<KeyValuePair<int, Vector3>>();
    }


    
    public void GameStart()
    {
        // Repeated calls are ignored while a round is running.
        if (_running) return;
        _saveBoat = 0;
        _score = 0;
        _life = _lifeMax;
        _isOver = false;
        _dataIsDirty = true;
        _gameOverDirty = true;
        // _running stays false for the three seconds, so player, spawner and strike updates and
        // Fire all wait for the countdown.
        StartInSecond(3);
    }

    void StartInSecond(float sec)
    {
        _countDowning = true;
        _dataIsDirty = true;
        // When the timer fires it also clears _countDowning, in case BattleUI has not already done
        // so.
        new Timer().Start(sec, delegate { _running = true; _countDowning = false; });
    }

    public void GameOver()
    {
        _running = false;
        _isOver = true;
        _dataIsDirty = true;
        _gameOverDirty = true;


    }

    public void GamePause()
    {
        if (_running) 
        {
            _running = false;
        }
    }

    public void GameResume()
    {
        if (!_running)
        {
            // Resuming goes through the same three-second countdown as starting.
            StartInSecond(3);
        }
    }

    public void Update()
    {
        if (_running)
        {
            _player.Update();
            _boatSpawn.Update();
            _strike.Update();
            //life recover
            if (_life < _lifeMax)
            {
                _lifeRecoverTimer += Time.deltaTime;
                // Below full life, one life returns for every 10 seconds of running time: at _life
                // 2, after just over 10 seconds it becomes 3 and the timer restarts from 0.
                if (_lifeRecoverTimer > _lifeRecoverMaxTime)
                {
                    _lifeRecoverTimer = 0;
                    _life++;
                    _dataIsDirty = true;
                }
            }
        }
    }

    public void Hitted()
    {

        _life --;
        // The first hit that brings life to 0 or below calls GameOver, which stops _running.
        if (_life <= 0)
        {
            GameOver();
        }
        _dataIsDirty = true;
    }
    
    public int _score;
    public int _saveBoat;

    public int SaveBoat
    {
        get
        {
            return _saveBoat;
        }
    }

    public void AddSaveBoat()
    {
        _saveBoat++;
        // Saving the tenth boat ends the game, which matches the 10 used by BattleUI's saved-boat
        // bar.
        if (_saveBoat >= 10)
        {
            GameOver();
        }
        _dataIsDirty = true;
    }

    public List<KeyValuePair<int, Vector3>> _boatScore;

    public void AddScore(int score, Vector3 pos)
    {
        // Entries pair each score with its boat's position and are drained by BattleUI on each
        // dirty frame, so two boats of one score sunk together both float.
        _boatScore.Add(new KeyValuePair<int, Vector3>(score, pos));
        _score += score;
        _dataIsDirty = true;
        _gameOverDirty = true;
    }

    public void Destroy()
    {
        // This calls Clear on all three subsystems directly, so Init must have run before Destroy.
        _player.Clear();
        _boatSpawn.Clear();
        _strike.Clear();
        _running = false;
        _isOver = false;
    }
}

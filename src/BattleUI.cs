/*
 * Mirrors GameManager state onto the battle HUD. OnInit looks up the named children, wires the
 * pause button, and adds a stage-wide touch handler that fires a bomb. Update does nothing until
 * GameManager sets _dataIsDirty. It then spawns score popups, refreshes the bomb, life and
 * saved-boat bars, shows the countdown or game-over window, and clears the flag. Popups are
 * borrowed from ComponentPool and handed back by a Timer.
 */
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
public class BattleUI : UIWindow
{
    GTextField _score;
    GButton _pauseBtn;
    GProgressBar _lifeBar;
    GProgressBar[] bullets;
    GProgressBar _saveBoat;
    GComponent _countDownCom;
	// Use this for initialization
    protected override void OnInit()
    {
        this.Center();
        _score = contentPane.GetChild("n13").asTextField;
        _pauseBtn = contentPane.GetChild("n11").asButton;
        _pauseBtn.onClick.Add((EventContext context) =>
        {
            // Pausing is ignored unless the game is running, so a press during the countdown or
            // after game over opens nothing.
            if (GameManager.getInstance()._running) 
            {
                UIManager.getInstance().Show(new PauseWindow(), "zhandou", "zanting_com");
                GameManager.getInstance().GamePause();

            }
        });
        _lifeBar = contentPane.GetChild("n9").asProgress;
        // _life is a float, so the division keeps fractions: with _life 2 and _lifeMax 3 the bar
        // shows about 66.7.
        _lifeBar.value = GameManager.getInstance()._life / GameManager._lifeMax * 100;

        bullets = new GProgressBar [3];
        bullets[0] = contentPane.GetChild("n14").asProgress;
        bullets[1] = contentPane.GetChild("n16").asProgress;
        bullets[2] = contentPane.GetChild("n17").asProgress;
        _countDownCom = contentPane.GetChild("n18").asCom;
        _countDownCom.visible = false;

        _saveBoat = contentPane.GetChild("n20").asProgress;

        // The handler is on the stage, so any touch release outside UI elements fires; Fire itself
        // returns early when the game is not running.
        Stage.inst.onTouchEnd.Add(delegate
        {
            if (!Stage.isTouchOnUI)
            {
                GameManager.getInstance()._player.Fire();
            }
        });
    }

    // Update is called once per frame
    public override void Update()
    {
        //UI更新写在这里
        if (GameManager.getInstance()._dataIsDirty)//当数据发生改变
        {
            //分数
            Vector2 pos;
            foreach (KeyValuePair<int, Vector3> boat in GameManager.getInstance()._boatScore)
            {
                // This converts the boat's world position into GRoot local coordinates, so the
                // popup appears over the boat that scored.
                pos = GRoot.inst.WorldToLocal(boat.Value);
                GComponent com = ComponentPool.GetFromPool(contentPane, "zhandou", "fenshu_com");
                com.GetChild("n24").text = boat.Key.ToString();
                com.SetXY(pos.x, pos.y);
                // The Timer passes com back as obj, so each popup returns to the pool 0.75 seconds
                // after it appears.
                new Timer().Start(0.75f, delegate(object obj)
                {
                    ComponentPool.ReturnToPool(obj as GComponent); 
                }, com);
            }
            // Clearing after the loop, never inside it, avoids changing the list during
            // enumeration. It also makes each score show only once.
            GameManager.getInstance()._boatScore.Clear();
            //炸弹
            for (int i = 0; i < 3; i++)
            {
                // With BombCount 1, bar 0 is full, bar 1 tweens toward the cooldown progress, and
                // bar 2 is empty.
                if (i < GameManager.getInstance()._player.BombCount)
                {
                    bullets[i].value = 100;
                }
                else if (i == GameManager.getInstance()._player.BombCount)
                {
                    // CoolDown runs from 0 to 1, so it is scaled to the bar's 0 to 100 range.
                    bullets[i].TweenValue(GameManager.getInstance()._player.CoolDown * 100, Time.deltaTime);
                }
                else
                {
                    bullets[i].value = 0;
                }
            }

            //分数
            _score.text = GameManager.getInstance()._score.ToString();
            _lifeBar.value = GameManager.getInstance()._life / GameManager._lifeMax * 100;
            //gameover
            if (GameManager.getInstance()._isOver)
            {
                UIManager.getInstance().Show(new GameOverWindow(), "zhandou", "game over_com");

            }
            // Resetting _countDowning here plays the transition once per countdown, even though
            // later dirty frames come during the same countdown.
            if (GameManager.getInstance()._countDowning) 
            {
                _countDownCom.visible = true;
                _countDownCom.GetTransition("t0").Play(delegate 
                {
                    _countDownCom.visible = false;
                });
                GameManager.getInstance()._countDowning = false;
            }

            // The bar drains as boats are saved: SaveBoat 3 gives (10 - 3) / 10 * 100 = 70, and at
            // 10 AddSaveBoat ends the game.
            _saveBoat.value = (10 - GameManager.getInstance().SaveBoat) / 10f * 100;

            //数据复制完毕
            GameManager.getInstance()._dataIsDirty = false;
        }
    }
}

using FairyGUI;
using UnityEngine;
using UnityEngine.Advertisements;
public class GameOverWindow : UIWindow
{
    GButton _restart;
    GTextField _gameoverScore;
    GTextField _gameoverNewScore;
    GImage _newBest;
    GImage _best;
	// Use this for initialization
    protected override void OnInit()
    {
        this.Center();
        _restart = contentPane.GetChild("n11").asButton;
        _restart.onClick.Add((EventContext context) =>
        {
            // Init rebuilds the scene objects before GameStart. GameStart goes ahead because the
            // game is no longer running after game over.
            GameManager.getInstance().Init();
            GameManager.getInstance().GameStart();
            Hide();
        });

        _gameoverScore = contentPane.GetChild("n8").asTextField;
        _gameoverNewScore = contentPane.GetChild("n9").asTextField;
        _newBest = contentPane.GetChild("n10").asImage;
        _best = contentPane.GetChild("n6").asImage;


    }
	
	// Update is called once per frame
    public override void Update()
    {
        // The shown score counts up by one each frame from 0, and restart stays hidden until it
        // passes the final score. A score of 120 takes 121 frames.
        if (GameManager.getInstance()._gameOverDirty)
        {
            _restart.visible = false;
            _gameoverScore.text = _tweenScore.ToString();
            _tweenScore++;
            // The best score is kept in PlayerPrefs, and a missing key reads as 0.
            int best = PlayerPrefs.GetInt("Leisland_BestScore");

            if (GameManager.getInstance()._score > best)
            {
                best = GameManager.getInstance()._score;
                _gameoverNewScore.text = best.ToString();
                _best.visible = false;
                _newBest.visible = true;
            }
            else
            {
                _gameoverNewScore.text = best.ToString();
                _best.visible = true;
                _newBest.visible = false;
            }

            // Clearing _gameOverDirty makes the count, the restart button and the ad happen once
            // per game. The ad shows only if one is ready. The best is saved only now, so the
            // new-best mark stays for the whole count.
            if (_tweenScore > GameManager.getInstance()._score)
            {
                PlayerPrefs.SetInt("Leisland_BestScore", best);
                _tweenScore = 0;
                _restart.visible = true;
                GameManager.getInstance()._gameOverDirty = false; 
                if (Advertisement.IsReady())
                {
                    Advertisement.Show();
                }

            }
        }
    }

    int _tweenScore;
}

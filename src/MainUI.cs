/*
 * Start screen: the start button plays transition t0, then shows the battle window, starts the
 * game, hides itself and reverses t0. The settings button opens the settings window.
 */
using FairyGUI;
using UnityEngine;

/// <summary>
/// 主页脚本
/// </summary>
public class MainUI : UIWindow
{
	private GButton _startBtn;
	private GButton _settingBtn;
	private Transition _enterTrans;

	public MainUI()
	{
	}

	protected override void OnInit()
	{
		Center();

		_startBtn = contentPane.GetChild("n1").asButton; 
		_startBtn.onClick.Add(context =>
		{
			// _enterTrans is assigned later in OnInit, but it is only read on click, so it is set
			// by then.
			_enterTrans.Play(() =>
				{
					UIManager.getInstance().Show(new BattleUI(),"zhandou","zhandou_com");
					GameManager.getInstance().GameStart();
					Hide();
					_enterTrans.PlayReverse();
				});
		});

		_settingBtn = contentPane.GetChild("n2").asButton;
		_settingBtn.onClick.Add(context =>
			{
				UIManager.getInstance().Show(new SettingWindow(), "zhandou", "shezhi_com");
			});

        //获取启动动画
        _enterTrans = contentPane.GetTransition("t0");
	}
}

/*
 * Pause dialog. The close and resume buttons resume a stopped game and then hide the dialog.
 * Settings opens the settings window. Exit destroys and reinitialises GameManager, then shows the
 * start screen alone.
 */
using FairyGUI;
using UnityEngine;

public class PauseWindow : UIWindow
{
	private GButton _closeBtn;
	private GButton _resumeBtn;
	private GButton _settingBtn;
	private GButton _exitBtn;

	public PauseWindow()
	{
	}

	protected override void OnInit()
	{
		Center();

		_closeBtn = contentPane.GetChild("n2").asButton;
		_closeBtn.onClick.Add(context =>
			{
				// The check means GameResume is not called when the game is already running.
				if (!GameManager.getInstance()._running)
					GameManager.getInstance().GameResume();
				Hide();
			});
			
			
			

		_resumeBtn = contentPane.GetChild("n6").asButton;
		_resumeBtn.onClick.Add(context =>
			{
				if (!GameManager.getInstance()._running)
					GameManager.getInstance().GameResume();
				Hide();
			});

		_settingBtn = contentPane.GetChild("n8").asButton;
		_settingBtn.onClick.Add(context =>
			{
				UIManager.getInstance().Show(new SettingWindow(), "zhandou", "shezhi_com");
			});

		_exitBtn = contentPane.GetChild("n3").asButton;
		_exitBtn.onClick.Add(context =>
			{
				GameManager.getInstance().Destroy();
				GameManager.getInstance().Init();
				// OnlyShow hides every showing window first, this dialog included, so only the
				// start screen remains open.
				UIManager.getInstance().OnlyShow(new MainUI(), "zhandou", "kaishi");
				Hide();
			});
	}


}

/*
 * Settings dialog: each toggle sets an AudioSystem volume to 0 or 1. Update, which UIManager calls
 * while the dialog shows, copies the volumes back into the toggles whenever AudioSystem flags them
 * dirty.
 */
using FairyGUI;
using UnityEngine;

//设置界面

public class SettingWindow : UIWindow
{
	private GButton _closeBtn;
	private GButton _soundSwitch;
	private GButton _musicSwitch;


	public SettingWindow()
	{
	}

	protected override void OnInit()
	{
		Center();

		_closeBtn = contentPane.GetChild("n2").asButton;
		_closeBtn.onClick.Add(context =>
			{
				Hide();
			});
			
			
			

		_soundSwitch = contentPane.GetChild("n5").asButton;
		_soundSwitch.onTouchEnd.Add(context =>
			{
				// onTouchEnd runs before the click flips the toggle: a selected (sounding) toggle mutes.
				AudioSystem.SoundVolum = _soundSwitch.selected ? 0 : 1;
			});
			
			
			

		_musicSwitch = contentPane.GetChild("n6").asButton;
		_musicSwitch.onTouchEnd.Add(context =>
			{
				// This uses the same inversion as the sound toggle: the selection before the flip
				// picks the new volume.
				AudioSystem.MusicVolum = _musicSwitch.selected ? 0 : 1;
			});
	}

	public override void Update()
	{
		if (AudioSystem._SettingDirty)
		{
           
			// Only a volume of exactly 1 counts as on; any other value leaves the toggle
			// unselected.
			_soundSwitch.selected = AudioSystem.SoundVolum == 1;
			_musicSwitch.selected = AudioSystem.MusicVolum == 1;
			// Clearing the flag makes the resync run once per change instead of every frame.
			AudioSystem._SettingDirty = false;
		}
	}
}

/*
 * Lazily created singleton that caches windows by package and component name. Init must run first,
 * because it creates the list and loads both packages. Show picks background music from the
 * component name, then displays the cached window for that pair or initialises and caches the one
 * passed in. OnlyShow does the same after hiding all showing windows. Update forwards the tick to
 * each showing window.
 */
using System;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;

/// <summary>
/// ui管理器
/// </summary>
public class UIManager
{
	private static UIManager _inst;
	/// <summary>
	/// This list is null until Init runs. Each pair is stored at most once, because windows are
	/// only added when Contains is false.
	/// </summary>
	public List<UIWindow> windows;

	public UIManager()
	{
	}

	public static UIManager getInstance()
	{
		if (_inst == null)
		{
			_inst = new UIManager();
		}
		return _inst;
	}

	public void Init()
	{
		windows = new List<UIWindow>();
		UIPackage.AddPackage("UI/ui_fairy/export/zhandou");  //战斗UI
		UIPackage.AddPackage("UI/ui_fairy/export/logo");  //启动界面
	}

	public void Show(UIWindow win, string pkgName, string comName)
	{
		
		if (comName.Equals("kaishi"))
		{
			AudioSystem.PlayBackground("sound/main");
		}
		if (comName.Equals("zhandou_com"))
		{
			AudioSystem.PlayBackground("sound/battle");
		}

		if (!Contains(pkgName, comName))
		{
			win.Init(pkgName, comName);
			windows.Add(win);
		}
		else
		{
			// On a cache hit, the window passed in is discarded without Init and the cached
			// instance is shown instead.
			win = GetWindow(pkgName, comName);
		}

		if (win != null)
			win.Show();
	}

	public void OnlyShow(UIWindow win,string pkgName, string comName)
	{
		CloseAll();

		if (comName.Equals("kaishi"))
		{
			AudioSystem.PlayBackground("sound/main");
		}

		if (comName.Equals("zhandou_com"))
		{
			AudioSystem.PlayBackground("sound/battle");
		}

		if (!Contains(pkgName, comName))
		{
			win.Init(pkgName, comName);
			windows.Add(win);
		}
		else
		{
			win = GetWindow(pkgName, comName);
		}
		if (win != null)
			win.Show();
	}


	private void CloseAll()
	{
		for (var i = 0; i < windows.Count; i++)
		{
			if (windows[i].isShowing)
				windows[i].Hide();
		}
	}

	private UIWindow GetWindow(string pkgName, string comName)
	{
		for (var i = 0; i < windows.Count; i++)
		{
			if (windows[i]._pkgName.Equals(pkgName) && windows[i]._comName.Equals(comName))
				return windows[i];
		}
		return null;
	}

	private bool Contains(string pkgName, string comName)
	{
		for (var i = 0; i < windows.Count; i++)
		{
			if (windows[i]._pkgName.Equals(pkgName) && windows[i]._comName.Equals(comName))
				return true;
		}
		return false;
	}


	public void Update()
	{
		for (var i = 0; i < windows.Count; i++)
		{
			if (windows[i].isShowing)
				windows[i].Update();
		}
	}
}

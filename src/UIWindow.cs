/*
 * Window keyed by package and component name, which is UIManager's cache key. Init builds the
 * content pane from that pair.
 */
using FairyGUI;

public class UIWindow : Window
{
	public string _pkgName;
	public string _comName;

	public UIWindow()
	{
	}

	public void Init(string pkgName, string comName)
	{
		_pkgName = pkgName;
		_comName = comName;

		contentPane = UIPackage.CreateObject(pkgName, comName).asCom;
	}

	public virtual  void Update()
	{
		
	}
}

/*
 * Unity entry component: Start sets the 1080x1920 design size, the click sound and the managers,
 * shows the logo and swaps to the main UI after two seconds, while Update ticks them each frame.
 */
using FairyGUI;
using UnityEngine;

public class AppEntry : MonoBehaviour
{
    void Start()
    {
        GRoot.inst.SetContentScaleFactor(1080, 1920);
        UIConfig.buttonSound = Resources.Load<AudioClip>("sound/click");

        AudioSystem.Init();
        GameManager.getInstance().Init();
        UIManager.getInstance().Init();
        UIManager.getInstance().Show(new UIWindow(),"logo", "logo_com");

        new Timer().Start(2f, ()=> {
            UIManager.getInstance().OnlyShow(new MainUI(), "zhandou", "kaishi");
        });
    }


    void Update()
    {
        GameManager.getInstance().Update();
        TimerManager.Update();
        UIManager.getInstance().Update();
    }
}

// A stand-in for FairyGUI, the UI library: only what src/ calls, written from its callers.
// A package is a layout file Resources/<path>.xml; nothing is drawn, and the start prints the state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace FairyGUI
{
    public delegate void EventCallback1(EventContext context);

    public class EventContext { }

    public class EventListener
    {
        List<EventCallback1> _callbacks = new List<EventCallback1>();
        public void Add(EventCallback1 callback) => _callbacks.Add(callback);

        internal void Call()
        {
            foreach (EventCallback1 callback in _callbacks.ToArray())
                callback(new EventContext());
        }
    }

    public class GObject
    {
        public string name, text;
        public bool visible = true;
        public float x, y;
        public GComponent parent;
        public EventListener onClick = new EventListener(), onTouchEnd = new EventListener();

        public GComponent asCom => this as GComponent;
        public GButton asButton => this as GButton;
        public GTextField asTextField => this as GTextField;
        public GProgressBar asProgress => this as GProgressBar;
        public GImage asImage => this as GImage;

        public void SetXY(float x, float y) { this.x = x; this.y = y; }

        public void RemoveFromParent()
        {
            parent?.children.Remove(this);
            parent = null;
        }
    }

    public class GComponent : GObject
    {
        public List<GObject> children = new List<GObject>();
        internal List<Transition> transitions = new List<Transition>();
        public GObject GetChild(string name) => children.Find(c => c.name == name);
        public Transition GetTransition(string name) => transitions.Find(t => t.name == name);

        public void AddChild(GObject child)
        {
            child.RemoveFromParent();
            child.parent = this;
            children.Add(child);
        }
    }

    public class GButton : GObject { public bool check, selected; }
    public class GTextField : GObject { }
    public class GImage : GObject { }

    public class GProgressBar : GObject
    {
        public double value;
        /// <summary>
        /// Sets the value at once and ignores duration; FairyGUI's TweenValue moves the bar to the
        /// value over that many seconds.
        /// </summary>
        public void TweenValue(double value, float duration) => this.value = value;
    }

    /// <summary>
    /// Runs for the duration that the layout gives, then calls back; Engine.Step advances it.
    /// </summary>
    public class Transition
    {
        static List<Transition> _playing = new List<Transition>();
        public string name;
        internal float duration;
        float _left;
        Action _onComplete;

        public void Play(Action onComplete = null)
        {
            _onComplete = onComplete;
            _left = duration;
            _playing.Remove(this);
            _playing.Add(this);
        }

        /// <summary>
        /// Runs exactly as Play does, forward and for the same duration; FairyGUI plays the
        /// transition's steps backwards.
        /// </summary>
        public void PlayReverse(Action onComplete = null) => Play(onComplete);

        internal static void Advance(float deltaTime)
        {
            foreach (Transition t in _playing.ToArray())
            {
                if ((t._left -= deltaTime) > 0)
                    continue;
                _playing.Remove(t);
                t._onComplete?.Invoke();
            }
        }
    }

    public class UIPackage
    {
        static Dictionary<string, XElement> _packages = new Dictionary<string, XElement>();

        public static void AddPackage(string assetPath) =>
            _packages[Path.GetFileName(assetPath)] = XElement.Load(Path.Combine(AppContext.BaseDirectory, "Resources", assetPath + ".xml"));

        /// <summary>
        /// Throws when the package or component name is unknown, through the dictionary lookup or
        /// First; FairyGUI's CreateObject returns null instead.
        /// </summary>
        public static GObject CreateObject(string pkgName, string resName) =>
            Build(_packages[pkgName].Elements("component").First(c => (string)c.Attribute("name") == resName));

        static GObject Build(XElement e)
        {
            GObject o = e.Name.LocalName switch
            {
                "component" => new GComponent(),
                "button" => new GButton { check = (string)e.Attribute("mode") == "check" },
                "progress" => new GProgressBar(),
                "text" => new GTextField(),
                _ => new GImage(),
            };
            o.name = (string)e.Attribute("name");
            o.text = (string)e.Attribute("text");
            foreach (XElement child in e.Elements())
            {
                if (child.Name == "transition")
                    o.asCom.transitions.Add(new Transition { name = (string)child.Attribute("name"), duration = (float)child.Attribute("duration") });
                else
                    o.asCom.AddChild(Build(child));
            }
            return o;
        }
    }

    public class Window
    {
        public GComponent contentPane;
        bool _inited;
        public bool isShowing => GRoot.inst.windows.Contains(this);

        // The first Show calls OnInit; a showing window comes to the top.
        public void Show()
        {
            if (!_inited)
            {
                _inited = true;
                OnInit();
            }
            Hide();
            GRoot.inst.windows.Add(this);
        }

        public void Hide() => GRoot.inst.windows.Remove(this);

        // Every window already fills the design size here.
        public void Center() { }

        protected virtual void OnInit() { }
    }

    public class GRoot
    {
        static GRoot _inst;
        public static GRoot inst => _inst ??= new GRoot();
        public List<Window> windows = new List<Window>();
        float _width, _height;

        public void SetContentScaleFactor(int designResolutionX, int designResolutionY)
        {
            _width = designResolutionX;
            _height = designResolutionY;
        }

        // The camera shows 10 world units over the design height, centred on the origin.
        public Vector2 WorldToLocal(Vector3 worldPoint)
        {
            float scale = _height / 10;
            return new Vector2(_width / 2 + worldPoint.x * scale, _height / 2 - worldPoint.y * scale);
        }
    }

    public static class UIConfig { public static AudioClip buttonSound; }

    public class Stage
    {
        static Stage _inst;
        public static Stage inst => _inst ??= new Stage();
        public static bool isTouchOnUI;
        public EventListener onTouchEnd = new EventListener();

        /// <summary>
        /// A touch that ends on target, or outside the UI when target is null. A check button flips
        /// after its onTouchEnd handlers and before its onClick handlers.
        /// </summary>
        public void Touch(GObject target)
        {
            isTouchOnUI = target != null;
            if (target != null)
            {
                target.onTouchEnd.Call();
                if (target is GButton button && button.check)
                    button.selected = !button.selected;
                target.onClick.Call();
            }
            onTouchEnd.Call();
        }
    }
}

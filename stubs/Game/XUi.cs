// Stand-in for the game's XUi interface, which can't be had here: controllers, the window manager,
// and how the game builds a window from its XML definition after applying each mod's
// Config/XUi_Menu/windows.xml patch. The Update and AddIconNotification methods are ones the mod
// patches, so the JIT must not inline them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using System.Xml.XPath;
using UnityEngine;

public class XUiView
{
	public bool IsVisible = true;
}

public class XUiController
{
	public string id;
	public XUi xui;
	public XUiView ViewComponent = new XUiView();
	public readonly List<XUiController> Children = new List<XUiController>();

	public virtual void Init()
	{
		foreach (XUiController child in this.Children)
		{
			child.Init();
		}
	}

	public virtual void OnOpen()
	{
		foreach (XUiController child in this.Children)
		{
			child.OnOpen();
		}
	}

	public XUiController GetChildById(string _id) => this.Find(c => c.id == _id);

	public T GetChildByType<T>() where T : XUiController => (T)this.Find(c => c is T);

	/// <summary>
	/// This controller or the first below it, depth first, that matches.
	/// </summary>
	private XUiController Find(Func<XUiController, bool> _match)
	{
		return _match(this) ? this : this.Children.Select(c => c.Find(_match)).FirstOrDefault(c => c != null);
	}
}

public class XUi
{
	/// <summary>
	/// The game's own window definitions; controller names a class of the game, or, as
	/// "Class, Assembly", one of a loaded mod.
	/// </summary>
	private const string StockWindows = @"<windows>
	<window name=""optionsVideo"" controller=""XUiC_OptionsVideo"">
		<rect name=""options"" />
		<button name=""btnApply"" controller=""XUiC_SimpleButton"" />
		<button name=""btnBack"" controller=""XUiC_SimpleButton"" />
	</window>
</windows>";

	public LocalPlayerUI playerUI;
	public float BackgroundGlobalOpacity = 1f;
	private readonly Dictionary<string, XUiController> windows = new Dictionary<string, XUiController>();

	/// <summary>
	/// Opens a window; the first time, builds and initialises its controllers.
	/// </summary>
	public XUiController OpenWindow(string _name)
	{
		if (!this.windows.TryGetValue(_name, out XUiController window))
		{
			XDocument definitions = XDocument.Parse(StockWindows);
			foreach (Mod mod in ModManager.Mods)
			{
				string patch = Path.Combine(mod.Path, "Config", "XUi_Menu", "windows.xml");
				if (File.Exists(patch))
				{
					XUi.ApplyPatch(definitions, XDocument.Load(patch));
				}
			}
			window = this.Build(definitions.XPathSelectElement("/windows/window[@name='" + _name + "']"));
			window.Init();
			this.windows[_name] = window;
		}
		this.playerUI.windowManager.Open(_name);
		window.OnOpen();
		return window;
	}

	/// <summary>
	/// Applies the operations that mods' window patches use: append and setattribute, each on the
	/// elements its xpath selects.
	/// </summary>
	private static void ApplyPatch(XDocument _definitions, XDocument _patch)
	{
		foreach (XElement operation in _patch.Root.Elements())
		{
			foreach (XElement target in _definitions.XPathSelectElements(operation.GetAttribute("xpath")).ToList())
			{
				if (operation.Name.LocalName == "append")
				{
					target.Add(operation.Elements());
				}
				else if (operation.Name.LocalName == "setattribute")
				{
					target.SetAttributeValue(operation.GetAttribute("name"), operation.Value.Trim());
				}
			}
		}
	}

	private XUiController Build(XElement _element)
	{
		string[] controller = (_element.GetAttribute("controller") ?? "XUiController").Split(',');
		IEnumerable<System.Reflection.Assembly> assemblies = controller.Length == 1
			? new[] { typeof(XUi).Assembly }
			: ModManager.Mods.SelectMany(m => m.Assemblies).Where(a => a.GetName().Name == controller[1].Trim());
		XUiController built = (XUiController)Activator.CreateInstance(assemblies.Select(a => a.GetType(controller[0].Trim())).First(t => t != null));
		built.id = _element.GetAttribute("name");
		built.xui = this;
		foreach (XElement child in _element.Elements())
		{
			built.Children.Add(this.Build(child));
		}
		return built;
	}
}

public class LocalPlayerUI
{
	public XUi xui;
	public NGUIWindowManager windowManager = new NGUIWindowManager();
}

public class NGUIWindowManager
{
	private readonly HashSet<string> open = new HashSet<string>();

	public void Open(string _windowName) => this.open.Add(_windowName);

	public void Close(string _windowName) => this.open.Remove(_windowName);

	public bool IsOpen(string _windowName) => this.open.Contains(_windowName);
}

/// <summary>
/// The stock video options window: Apply is disabled on opening and once pressed; Back closes the window.
/// </summary>
public class XUiC_OptionsVideo : XUiController
{
	private XUiC_SimpleButton btnApply;
	private XUiC_SimpleButton btnBack;

	public override void Init()
	{
		base.Init();
		this.btnApply = (XUiC_SimpleButton)this.GetChildById("btnApply");
		this.btnBack = (XUiC_SimpleButton)this.GetChildById("btnBack");
		this.btnApply.OnPressed += (_sender, _mouseButton) => this.btnApply.Enabled = false;
		this.btnBack.OnPressed += (_sender, _mouseButton) => this.xui.playerUI.windowManager.Close(this.id);
	}

	public override void OnOpen()
	{
		base.OnOpen();
		this.btnApply.Enabled = false;
	}
}

public class XUiC_SimpleButton : XUiController
{
	public bool Enabled = true;
	public event Action<XUiController, int> OnPressed;

	/// <summary>
	/// A click: a disabled button ignores it.
	/// </summary>
	public void Press()
	{
		if (this.Enabled)
		{
			this.OnPressed?.Invoke(this, 0);
		}
	}
}

public class XUiC_ComboBoxBool : XUiController
{
	public bool Value;
	public event Action<XUiController, bool, bool> OnValueChanged;

	/// <summary>
	/// A user's choice: unlike setting Value from code, a change raises OnValueChanged.
	/// </summary>
	public void Select(bool _newValue)
	{
		bool oldValue = this.Value;
		this.Value = _newValue;
		if (oldValue != _newValue)
		{
			this.OnValueChanged?.Invoke(this, oldValue, _newValue);
		}
	}
}

public class XUiC_ColorPicker : XUiController
{
	public Color SelectedColor;
	public event Action<Color> OnSelectedColorChanged;

	/// <summary>
	/// A user's choice: unlike setting SelectedColor from code, a change raises OnSelectedColorChanged.
	/// </summary>
	public void Select(Color _color)
	{
		bool changed = !this.SelectedColor.Equals(_color);
		this.SelectedColor = _color;
		if (changed)
		{
			this.OnSelectedColorChanged?.Invoke(_color);
		}
	}
}

/// <summary>
/// The prompt for what the player looks at: Update shows its text and opens its window.
/// </summary>
public class XUiC_InteractionPrompt : XUiController
{
	public const string ID = "interactionPrompt";
	public string LookedAt = "";
	private string text = "";

	public string Text => this.text;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Update(float _dt)
	{
		this.text = this.LookedAt;
		if (this.text != "")
		{
			this.xui.playerUI.windowManager.Open(XUiC_InteractionPrompt.ID);
		}
	}
}

public class XUiC_OnScreenIcons : XUiController
{
	public class OnScreenIcon
	{
		public Transform Transform = new Transform();

		/// <summary>
		/// Places the icon at its target's place as seen from the camera, and counts it as shown.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Update(Vector3 _targetPosition, Vector3 _cameraPosition, Vector3 _cameraForward, XUi _xui, ref int _shownCount)
		{
			this.Transform.localPosition = new Vector3(_targetPosition.x - _cameraPosition.x, _targetPosition.y - _cameraPosition.y, 0f);
			_shownCount++;
		}
	}
}

public static class NavObject
{
	public static readonly Vector3 InvalidPos = new Vector3(-99999f, -99999f, -99999f);
}

/// <summary>
/// The health bar of the targeted zombie: Update shows it while something is targeted.
/// </summary>
public class XUiC_TargetBar : XUiController
{
	public Entity Target;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Update(float _dt)
	{
		this.ViewComponent.IsVisible = this.Target != null;
	}
}

public class XUiC_CollectedItemList : XUiController
{
	public readonly List<string> Shown = new List<string>();

	/// <summary>
	/// Shows a notification of the icon and count; with _bAddOnlyIfNotExisting, only if none of
	/// that icon is shown.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void AddIconNotification(string iconNotifier, int count, bool _bAddOnlyIfNotExisting)
	{
		if (!_bAddOnlyIfNotExisting || !this.Shown.Any(s => s.StartsWith(iconNotifier + " x")))
		{
			this.Shown.Add(iconNotifier + " x" + count);
		}
	}
}
